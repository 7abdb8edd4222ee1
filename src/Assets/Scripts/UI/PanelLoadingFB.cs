/*
 * A loading popup that shows one of two layouts, main menu or settings, chosen by SetData.
 */
using UnityEngine;

public class PanelLoadingFB : UIPopupPanel
{
	[SerializeField]
	GameObject objMainmenu;
	[SerializeField]
	GameObject objSettings;

	public void SetData(bool isMainmenu)
	{
		objMainmenu.SetActive(isMainmenu);
		objSettings.SetActive(!isMainmenu);
	}
}
