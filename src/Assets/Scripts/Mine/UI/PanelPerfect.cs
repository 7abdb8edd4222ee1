/*
 * Popup panel with no members beyond its UIPopupPanel base.
 */
using UnityEngine;

public class PanelPerfect : UIPopupPanel
{
	#region Main

	#endregion
}
