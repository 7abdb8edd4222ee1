/*
 * Forwards back and feedback button clicks to the eventBack and eventFeedback delegates, leaving
 * what each does to whoever assigns them.
 */
using UnityEngine;
using System;

public class PanelCredits : UIPopupPanel
{
	[SerializeField]
	GameObject btnBack;
	[SerializeField]
	GameObject btnFeedback;

	public Action eventBack;
	public Action eventFeedback;

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	void Awake()
	{
		UIEventListener.Get(btnBack).onClick = OnClickFunction;
		UIEventListener.Get(btnFeedback).onClick = OnClickFunction;
	}

	////////////////////////// private ////////////////////////////

	void OnClickFunction(GameObject go)
	{
		if (go == btnBack)
		{
			Utility.SafeInvoke(eventBack);
		}
		else if (go == btnFeedback)
		{
			Utility.SafeInvoke(eventFeedback);
		}
	}
}
