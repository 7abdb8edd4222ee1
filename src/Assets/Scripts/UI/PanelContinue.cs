/*
 * Offers a continue by ad or by gems, with a ten-second countdown that closes the popup when it
 * runs out. The timer pauses on lost focus, on app pause or when an ad continue starts. It resumes
 * on focus, on app resume or through FailedAd. Closing, by button or by timeout, raises eventClose
 * before Out.
 */
using UnityEngine;
using System;
using System.Collections;

public class PanelContinue : UIPopupPanel
{
	[SerializeField]
	UILabel labelCountdown;
	[SerializeField]
	UILabel labelGemcontinueValue;
	[SerializeField]
	GameObject btnAdContinue;
	[SerializeField]
	GameObject btnGemContinue;
	[SerializeField]
	GameObject btnClose;

	public Action eventAdContinue;
	public Action eventGemContinue;
	public Action eventClose;

	LimitGameTimer m_timer = new LimitGameTimer();

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	void Awake()
	{
		UIEventListener.Get(btnAdContinue).onClick = OnClickFunction;
		UIEventListener.Get(btnGemContinue).onClick = OnClickFunction;
		UIEventListener.Get(btnClose).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		m_timer.Reset();
		m_timer.SetLimitTime(10f);
		m_timer.Play();

		StartCoroutine(UpdateCountDown());
	}

	protected override void OnLostFocus()
	{
		m_timer.Pause();
	}

	protected override void OnFocus()
	{
		m_timer.Resume();
	}

	/// <summary>
	/// Only a focused panel's timer is paused or resumed here, so one that lost focus stays paused
	/// until OnFocus.
	/// </summary>
	protected override void OnOnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			if (IsFocus)
			{
				m_timer.Pause();
			}
		}
		else
		{
			if (IsFocus)
			{
				m_timer.Resume();
			}
		}
	}

	////////////////////////// public ////////////////////////////

	public void SetData(bool isAdContinuePossible, bool isGemContinuePossible)
	{
		btnAdContinue.SetActive(isAdContinuePossible);
		btnGemContinue.SetActive(isGemContinuePossible);

		labelGemcontinueValue.text = CommonDefine.GEM_CONTINUE.ToString();
	}

	/// <summary>
	/// Called when an ad continue fails; it restarts the countdown that the ad button paused.
	/// </summary>
	public void FailedAd()
	{
		m_timer.Resume();
	}

	////////////////////////// private ////////////////////////////

	void TryGemContinue()
	{
		// Without enough gems the shop opens and eventGemContinue is not raised.
		if (MonoSingletonNoCreate<AccountManager>.Instance.Gem < CommonDefine.GEM_CONTINUE)
		{
			MonoSingletonNoCreate<ShopManager>.Instance.ShowGemShop();
			return;
		}

		Utility.SafeInvoke(eventGemContinue);
	}

	void Close()
	{
		Utility.SafeInvoke(eventClose);

		Out();
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnAdContinue)
		{
			Utility.SafeInvoke(eventAdContinue);
			// The countdown stops while the ad runs; FailedAd resumes it.
			m_timer.Pause();
		}

		if (go == btnGemContinue)
		{
			TryGemContinue();
		}
		else if (go == btnClose)
		{
			Close();
		}
	}

	////////////////////////// Coroutine ////////////////////////////

	IEnumerator UpdateCountDown()
	{
		while (true)
		{
			// The cast truncates: 9.7 seconds left shows as 9.
			labelCountdown.text = ((int)m_timer.RemainRealTime).ToString();

			if (m_timer.RemainRealTime <= 0f)
			{
				break;
			}

			yield return null;
		}

		Close();
	}
}
