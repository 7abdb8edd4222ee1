/*
 * Weekly ranking page with two modes chosen by the platform login state. When logged in, it shows
 * the player's own slot and a rebuilt grid of weekly ranks. When logged out, it shows a Facebook
 * login button and the locally stored weekly best score. A coroutine refreshes the time left in
 * the week once per second. The login button is passed out through eventTryFacebookLogin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelMainmenuWeekly : MonoBehaviourObject
{
	#region Serialize
	[SerializeField] private UIGrid uiGrid;
	[SerializeField] private GameObject originalSlot;
	[SerializeField] private UILabel labelRemainTime;
	[SerializeField] private GameObject btnFacebookLogin;
	[SerializeField] private UILabel labelBestScore;
	[SerializeField] private SlotUserInfo mySlotUserInfo;
	[SerializeField] private GameObject[] objLogins;
	[SerializeField] private GameObject[] objNoLogins;
	#endregion
	
	private List<SlotUserInfo> m_vSlotUserInfo = new List<SlotUserInfo>();

	#region Main
	#region Unity Function
	private void Awake()
	{
		UIEventListener.Get(btnFacebookLogin).onClick = OnClickFunction;
	}
	#endregion

	#region Public Function
	public void Play()
	{
		SetActive(true);
		originalSlot.SetActive(false);
		UpdateInfo();
		// Each Play starts a countdown coroutine. Stop deactivates the object, which in Unity
		// stops its coroutines.
		StartCoroutine(UpdateRemainTime());
	}

	public void Stop()
	{
		ClearSlot();
		SetActive(false);
	}
	#endregion
	#region Private Function
	void ClearSlot()
	{
		foreach(SlotUserInfo slot in m_vSlotUserInfo)
		{
			slot.Stop();
			DestroyImmediate(slot.gameObject);
		}
		m_vSlotUserInfo.Clear();
	}

	public void UpdateInfo()
	{
		// Called after login attempts and friend loads, so one call moves the page between its
		// logged-in and logged-out layouts.
		if(MonoSingletonNoCreate<PlatformManager>.Instance.IsLogin)
		{
			PlayLogined();
		}
		else
		{
			PlayNoLogin();
		}
	}
	
	void PlayLogined()
	{
		btnFacebookLogin.SetActive(false);
		mySlotUserInfo.Play(MonoSingletonNoCreate<PlatformManager>.Instance.MyGameUserInfo, true);
		foreach(GameObject obj in objLogins)
		{
			obj.SetActive(true);
		}
		foreach(GameObject obj in objNoLogins)
		{
			obj.SetActive(false);
		}
		PlayRank();
	}
	
	void PlayRank()
	{
		ClearSlot();

		List<GameUserInfo> vInfo = MonoSingletonNoCreate<PlatformManager>.Instance.ListGameUserInfo;
		int infoLength = vInfo.Count;
		for(int i=0;i<infoLength;++i)
		{
			if(!vInfo[i].weeklyRankAvailable) continue;
			GameObject newObj = (GameObject)GameObject.Instantiate(originalSlot);
			SlotUserInfo newSlot = newObj.GetComponent<SlotUserInfo>();
			// The true argument passed to Play differs from the false used on the all-time page.
			newSlot.Play(vInfo[i], true);
			Utility.SetParentSaveChildLocalTranform(uiGrid.transform, newObj.transform);
			// Zero-padded weekly rank, for example 3 becomes "0003", keeps name order equal to
			// rank order.
			newObj.name = string.Format("{0:0000}", vInfo[i].weeklyRank);
			m_vSlotUserInfo.Add(newSlot);
		}
		uiGrid.Reposition();
	}
	
	void PlayNoLogin()
	{
		btnFacebookLogin.SetActive(true);
		mySlotUserInfo.Stop();
		labelBestScore.text = MonoSingletonNoCreate<AccountManager>.Instance.WeeklyBestScore.ToString();
		// While a connection is in progress, the no-login objects are hidden as well as the
		// logged-in ones.
		bool isConnect = MonoSingletonNoCreate<PlatformManager>.Instance.IsConnecting;
		foreach(GameObject obj in objLogins)
		{
			obj.SetActive(false);
		}
		foreach(GameObject obj in objNoLogins)
		{
			obj.SetActive(!isConnect);
		}
	}
	
	private void OnClickFunction(GameObject go)
	{
		if(go == btnFacebookLogin)
		{
			if(eventTryFacebookLogin != null) eventTryFacebookLogin();
		}
	}

	IEnumerator UpdateRemainTime()
	{
		while(true)
		{
			// Waits before the first update, so the label keeps its old text for the first second.
			// For example, 90061 seconds left gives 1 day, 1 hour, 1 minute and 1 second.
			yield return new WaitForSeconds(1.0f);
			
			TimeSpan ts = TimeSpan.FromSeconds(MonoSingletonNoCreate<PlatformManager>.Instance.RemainWeeklyTime);
			labelRemainTime.text = Localization.Format("Day_Hour:Min:Sec", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
		}
	}
	#endregion

	#region Event Function
	public System.Action eventTryFacebookLogin;
	#endregion
	#endregion
}
