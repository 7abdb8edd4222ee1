/*
 * Popup panel with no members beyond its UIPopupPanel base.
 */
using UnityEngine;

public class PanelOffline : UIPopupPanel
{
	#region Main
	
	#endregion
}
