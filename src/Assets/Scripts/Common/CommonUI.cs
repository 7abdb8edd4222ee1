using UnityEngine;

///
/// Interface parts shared by the panels
///
public class CommonUI : MonoSingletonNoCreate<CommonUI>
{
	// Moves the coin and gem bars out of sight (screen capture), or back
	public void HideCoinGem(bool isHide)
	{
		UIPopupPanel[] panels = new UIPopupPanel[]
		{
			MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>(),
			MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems>(),
			MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>()
		};

		foreach (UIPopupPanel panel in panels)
		{
			if (panel == null)
				continue;

			if (isHide)
				panel.Hide();
			else
				panel.RestoreHide();
		}
	}

	// Shows the completed ball collection
	public void OpenCollectionSet(int collectionId)
	{
		PanelCompleteSet panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCompleteSet>();
		panel.SetData(collectionId);
		UIPopupPanelManager.PlayPopup(panel);
	}
}
