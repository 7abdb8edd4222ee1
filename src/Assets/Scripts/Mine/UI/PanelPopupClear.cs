/*
 * Popup with a single OK button that closes the panel and then raises eventOk.
 */
using UnityEngine;

public class PanelPopupClear : UIPopupPanel
{
	#region Serialize
	[SerializeField] private GameObject btnOk;
	#endregion

	#region Main
	#region Unity Function
	private void Awake()
	{
		UIEventListener.Get(btnOk).onClick = OnClickFunction; 
	}
	#endregion

	#region Public Function
	protected override void OnIn (bool isFirstCall)
	{
	}
	
	private void OnClickFunction(GameObject go)
	{
		if(go == btnOk)
		{
			// Unlike PanelMessage, the popup calls Out before its callback runs.
			Out();
			if(eventOk != null) eventOk();
		}
	}
	#endregion

	#region Event Function
	public System.Action eventOk;
	#endregion
	#endregion
}
