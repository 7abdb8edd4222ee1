/*
 * Drives the in-game HUD: a touch area, a boost button with a cooldown fill and a pause button,
 * each reported out through the event delegates. While the panel is in, two per-frame coroutines
 * follow PhaseGame. One mirrors the boost cooldown and the button's enabled state; the other
 * toggles a blink hint. The boost count label tracks AccountManager through eventChangeBoost,
 * which is subscribed in OnIn and dropped in OnOut.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelGame : UIPopupPanel
{
	[SerializeField]
	UILabel labelBoostNum;
	[SerializeField]
	UISprite spriteBoostCooltime;
	[SerializeField]
	ParticleSystem boostCooltimeEndEffect;
	[SerializeField]
	GameObject objBoostBlink;
	[SerializeField]
	GameObject btnTouch;
	[SerializeField]
	GameObject btnBoost;
	[SerializeField]
	GameObject btnPause;
	[SerializeField]
	AudioClip audioBoostReady;

	public Action eventTouch;
	public Action eventDragEnd;
	public Action eventBoost;
	public Action eventPause;

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	void Awake()
	{
		UIEventListener.Get(btnTouch).onPress = OnPressFunction;
		UIEventListener.Get(btnTouch).onDragEnd = OnDragEndFunction;
		UIEventListener.Get(btnBoost).onClick = OnClickFunction;
		UIEventListener.Get(btnPause).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		boostCooltimeEndEffect.Stop();
		boostCooltimeEndEffect.Clear();

		UpdateBoost();
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBoost += OnChangeBoost;

		// Stopping first keeps a repeated OnIn from running two copies of each loop.
		StopAllCoroutines();
		StartCoroutine(UpdateBoostCoolTime());
		StartCoroutine(UpdateBoostBlink());
	}

	protected override void OnOut()
	{
		StopAllCoroutines();

		// This matches the += in OnIn, so a closed panel gets no boost updates.
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBoost -= OnChangeBoost;
	}

	////////////////////////// private ////////////////////////////

	void UpdateBoost()
	{
		int boost = MonoSingletonNoCreate<AccountManager>.Instance.Boost;
		labelBoostNum.text = boost.ToString();
	}

	void OnChangeBoost(bool isFromSet)
	{
		UpdateBoost();
	}

	void OnPressFunction(GameObject go, bool isPress)
	{
		// Only the press down raises eventTouch; the release is ignored.
		if (go == btnTouch && isPress)
		{
			Utility.SafeInvoke(eventTouch);
		}
	}

	void OnDragEndFunction(GameObject go)
	{
		Utility.SafeInvoke(eventDragEnd);
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnBoost)
		{
			Utility.SafeInvoke(eventBoost);
		}
		else if (go == btnPause)
		{
			Utility.SafeInvoke(eventPause);
		}
	}

	////////////////////////// coroutine ////////////////////////////

	IEnumerator UpdateBoostCoolTime()
	{
		float lastFillAmount = 0f;

		UIButton btn = btnBoost.GetComponent<UIButton>();
		// Cached so isEnabled is written only when IsBoostPossible changes.
		bool isBtnEnable = btn.isEnabled;

		while (true)
		{
			spriteBoostCooltime.fillAmount = PhaseGame.Instance.BoostRemainTime01;

			// Fires once when the fill drops from above zero to zero, e.g. 0.02 then 0. A fill
			// that starts at 0 or stays at 0 plays nothing.
			if (spriteBoostCooltime.fillAmount != lastFillAmount &&
				lastFillAmount > 0f &&
				spriteBoostCooltime.fillAmount == 0f)
			{
				ParticlePlayer.PlayUnscaleTime(boostCooltimeEndEffect);
				MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioBoostReady);
			}

			if (btn != null && isBtnEnable != PhaseGame.Instance.IsBoostPossible)
			{
				bool isEnable = PhaseGame.Instance.IsBoostPossible;
				btn.isEnabled = isEnable;
				isBtnEnable = isEnable;
			}

			lastFillAmount = spriteBoostCooltime.fillAmount;

			yield return null;
		}
	}

	IEnumerator UpdateBoostBlink()
	{
		while (true)
		{
			// The hint shows only when the wall bottom is under BOOST_BLINK_SHOW_WALL_BOTTOM, at
			// least one boost is owned and boost is possible now.
			bool isBlink =
				(MonoSingletonNoCreate<WallObjectManager>.Instance.WallBottom < CommonDefine.BOOST_BLINK_SHOW_WALL_BOTTOM) &&
				(MonoSingletonNoCreate<AccountManager>.Instance.Boost > 0) &&
				(PhaseGame.Instance.IsBoostPossible);

			// SetActive is called only when the state changes.
			if(objBoostBlink.activeSelf && !isBlink)
			{
				objBoostBlink.SetActive(false);
			}

			if(!objBoostBlink.activeSelf && isBlink)
			{
				objBoostBlink.SetActive(true);
			}

			yield return null;
		}
	}
}
