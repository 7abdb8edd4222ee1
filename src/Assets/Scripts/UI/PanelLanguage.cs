/*
 * Lists the languages, marks the current one and raises eventSelectLanguage when a language button
 * is clicked. Array index i stands for CommonDefine.LANGUAGE value i in the labels, the selected
 * markers and the buttons, so their inspector order must follow the enum. The marker refreshes on
 * SettingManager's language change event, which is subscribed only while the panel is in.
 */
using UnityEngine;
using System;

public class PanelLanguage : UIPopupPanel
{
	[SerializeField]
	UILabel[] labelLanguage;
	[SerializeField]
	GameObject[] goSelected;
	[SerializeField]
	GameObject[] btnLanguage;
	[SerializeField]
	GameObject btnBack;

	public Action<CommonDefine.LANGUAGE> eventSelectLanguage;
	public Action eventBack;

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	void Awake()
	{
		foreach (GameObject goBtn in btnLanguage)
		{
			UIEventListener.Get(goBtn).onClick = OnClickFunction;
		}

		UIEventListener.Get(btnBack).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		UpdateSelected();

		for (int i = 0, count = labelLanguage.Length; i < count; ++i)
		{
			// The key is "Language_" plus the name of the enum member for index i.
			labelLanguage[i].text = Localization.Get("Language_" + (CommonDefine.LANGUAGE)i);
		}

		Singleton<SettingManager>.Instance.eventChangeLanguage += OnChangeLanguage;
	}

	protected override void OnOut()
	{
		Singleton<SettingManager>.Instance.eventChangeLanguage -= OnChangeLanguage;
	}

	////////////////////////// private ////////////////////////////

	void UpdateSelected()
	{
		CommonDefine.LANGUAGE language = Singleton<SettingManager>.Instance.Language;

		for (int i = 0, count = goSelected.Length; i < count; ++i)
		{
			// Only the marker whose index equals the current language is active.
			goSelected[i].SetActive(i == (int)language);
		}
	}

	void OnChangeLanguage()
	{
		UpdateSelected();
	}

	///////////////////////// event ////////////////////////////

	void OnClickFunction(GameObject go)
	{
		int index = 0;
		foreach (GameObject goBtn in btnLanguage)
		{
			if(goBtn == go)
			{
				Utility.SafeInvoke(eventSelectLanguage, (CommonDefine.LANGUAGE)index);
			}

			++index;
		}

		if (go == btnBack)
		{
			Utility.SafeInvoke(eventBack);
		}
	}
}
