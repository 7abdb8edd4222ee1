/*
 * Message popup with two layouts: a single centred OK button, or separate OK and Cancel buttons.
 * Each SetData method writes the heading and message into every label of its array, shows the
 * buttons for its layout and stores the callbacks. Any visible button runs its callback and then
 * closes the popup.
 */
using UnityEngine;

public class PanelMessage : UIPopupPanel
{
	#region Serialize
	[SerializeField] private UILabel[] labelHeads;
	[SerializeField] private UILabel[] labelMessages;
	[SerializeField] private UILabel labelCenterOk;
	[SerializeField] private GameObject btnCenterOk;
	[SerializeField] private UILabel labelOk;
	[SerializeField] private GameObject btnOk;
	[SerializeField] private UILabel labelCancel;
	[SerializeField] private GameObject btnCancel;
	#endregion
	#region Main
	#region Unity Function
	private void Awake()
	{
		UIEventListener.Get(btnOk).onClick = OnClickFunction;
		UIEventListener.Get(btnCenterOk).onClick = OnClickFunction;
		UIEventListener.Get(btnCancel).onClick = OnClickFunction;
	}
	#endregion

	#region Public Function
	/// <summary>
	/// eventCancel is left as an earlier call set it, but the Cancel button is hidden, so it cannot
	/// fire.
	/// </summary>
	public void SetDataOk(string head, string message, string btnOkText,
	                      System.Action eventOk)
	{
		foreach(UILabel l in labelHeads)
		{
			l.text = head;
		}
		foreach(UILabel l in labelMessages)
		{
			l.text = message;
		}
		labelCenterOk.text = btnOkText;
		btnCenterOk.SetActive(true);
		btnOk.SetActive(false);
		btnCancel.SetActive(false);
		this.eventOk = eventOk;
	}

	public void SetDataOkCancel(string head, string message, string btnOkText, string btnCancelText,
	                            System.Action eventOk, System.Action eventCancel)
	{
		foreach(UILabel l in labelHeads)
		{
			l.text = head;
		}
		foreach(UILabel l in labelMessages)
		{
			l.text = message;
		}
		labelOk.text = btnOkText;
		labelCancel.text = btnCancelText;
		btnCenterOk.SetActive(false);
		btnOk.SetActive(true);
		btnCancel.SetActive(true);
		this.eventOk = eventOk;
		this.eventCancel = eventCancel;
	}
	#endregion

	#region Private Function
	private void OnClickFunction(GameObject go)
	{
		// Both OK buttons share eventOk. The callback runs before Out closes the popup.
		if(go == btnOk || go == btnCenterOk)
		{
			if(eventOk != null) eventOk();
			Out();
		}
		else if(go == btnCancel)
		{
			if(eventCancel != null) eventCancel();
			Out();
		}
	}
	#endregion

	#region Event Function
	public System.Action eventOk;
	public System.Action eventCancel;
	#endregion
	#endregion
}
