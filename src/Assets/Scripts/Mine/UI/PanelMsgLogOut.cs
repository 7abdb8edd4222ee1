/*
 * Logout confirmation popup. Logout raises eventLogout without closing the popup, and Close only
 * calls Out.
 */
using UnityEngine;

public class PanelMsgLogOut : UIPopupPanel
{
	#region Serialize
	[SerializeField] private GameObject btnLogout;
	[SerializeField] private GameObject btnClose;
	#endregion
	#region Main
	#region Unity Function
	private void Awake()
	{
		UIEventListener.Get(btnLogout).onClick = OnClickFunction;
		UIEventListener.Get(btnClose).onClick = OnClickFunction;
	}
	#endregion
	#region Private Function
	private void OnClickFunction(GameObject go)
	{
		if(go == btnLogout)
		{
			if(eventLogout != null) eventLogout();
		}
		else if(go == btnClose)
		{
			Out();
		}
	}
	#endregion
	#region Event Function
	public System.Action eventLogout;
	#endregion
	#endregion
}
