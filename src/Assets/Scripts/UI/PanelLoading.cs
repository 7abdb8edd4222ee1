/*
 * A popup panel with no behavior beyond the UIPopupPanel base.
 */
using UnityEngine;

public class PanelLoading : UIPopupPanel
{

}
