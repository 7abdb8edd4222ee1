/*
 * Result phase. On entry it shows a new-record popup when this play set a weekly best not yet
 * handled, otherwise the result screen, and it plays the game-over clip when there was no weekly
 * best. Moves between the result, power-up, prize and new-ball screens go through
 * WaitMainPanelOutAndOutAndPlay, which hides all four and the coin and gem bars before opening the
 * next screen. m_gamePlayCount marks the play already shown, so a return to the result screen
 * skips the one-time steps. Account events for new balls and completed sets open their screens
 * unless the prize panel is active.
 */
using UnityEngine;
using System;
using System.Collections;

public class PhaseResult : PhaseBase
{
	[SerializeField] AudioClip audioGameOver = null;

	/// <summary>
	/// Ball id held between PlayNewBall and the deferred PlayNewBallPanel call.
	/// </summary>
	int m_newBallId;
	/// <summary>
	/// Set to PlayCount at the end of PlayResultPanel; while the two match, showing the result
	/// again skips the per-play steps.
	/// </summary>
	int m_gamePlayCount = -1;

	public PhaseResult()
	{

	}

	protected override void OnInit()
	{
	}

	protected override void OnEnter()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventAddBall += OnAddBall;
		MonoSingletonNoCreate<AccountManager>.Instance.eventCollectedSet += OnCollectedSet;

		// Comparing with m_gamePlayCount makes the record popup show once per play; its Next
		// button leads to PlayResult.
		if (m_gamePlayCount != MonoSingletonNoCreate<AccountManager>.Instance.PlayCount && MonoSingletonNoCreate<AccountManager>.Instance.LastPlayedDataInfo.isWeeklyBestScore)
		{
			PanelPopupNewRecord panelPopupNewRecord = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelPopupNewRecord>();
			panelPopupNewRecord.eventNext = OnNewRecordNext;
			panelPopupNewRecord.eventVideoShare = OnVideoShare;
			UIPopupPanelManager.Play(panelPopupNewRecord);
		}
		else
		{
			PlayResult();
		}

		if (!MonoSingletonNoCreate<AccountManager>.Instance.LastPlayedDataInfo.isWeeklyBestScore)
		{
			MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioGameOver);
		}
	}

	protected override void OnLeave()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventCollectedSet -= OnCollectedSet;
		MonoSingletonNoCreate<AccountManager>.Instance.eventAddBall -= OnAddBall;
	}

	void CloseAllPanelAndPlay(Action eventPlay)
	{
		StartCoroutine(WaitMainPanelOutAndOutAndPlay(eventPlay));
	}

	void PlayResult()
	{
		CloseAllPanelAndPlay(PlayResultPanel);
	}

	void PlayResultPanel()
	{
		PanelResult panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelResult>();
		panel.eventVideoShare = OnVideoShare;
		panel.eventEarnVideoAd = OnEarnVideoAd;
		panel.eventNext = OnNext;
		panel.eventPowerUp = OnPowerUp;
		panel.eventWinAPrize = OnWinAPrize;
		panel.eventBuySaleBall = OnBuySaleBall;
		panel.eventSetting = OnSetting;

		PanelCoins panelCoins = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>();
		PanelGems panelGems = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems>();
		panelCoins.SetData(false, true);
		panelGems.SetData(false);

		// A sale ball is tried only when the coin menu is not shown, and -1 means none. On a
		// repeat showing SetData is skipped, so the panel's data is left as it was.
		if (m_gamePlayCount != MonoSingletonNoCreate<AccountManager>.Instance.PlayCount)
		{
			int saleBallId = -1;
			if (!MonoSingletonNoCreate<AccountManager>.Instance.IsShowCoinMenu())
			{
				MonoSingletonNoCreate<AccountManager>.Instance.TryMakeRandomSaleBall(out saleBallId);
			}
			panel.SetData(saleBallId);
		}

		UIPopupPanelManager.Play(panel, panelCoins, panelGems);

		if (m_gamePlayCount != MonoSingletonNoCreate<AccountManager>.Instance.PlayCount)
		{
			float fps = PhaseGame.Instance.LastAvgFps;
			// Suggests low-spec mode only when a positive average fps was measured at or below the
			// threshold, low-spec is off, and no other message is showing; OK goes to the setting
			// phase.
			if (fps > 0 && fps <= CommonDefine.LOWSPEC_CHECK_FRAME && !Singleton<SettingManager>.Instance.IsLowSpec && !MonoSingletonNoCreate<PopupUI>.Instance.IsPlayingMessage)
			{
				MonoSingletonNoCreate<PopupUI>.Instance.PlayMessage(
					Localization.Get("Message_Head_LowSpec"),
					Localization.Get("Message_Msg_LowSpec"),
					Localization.Get("Message_Ok_LowSpec"),
					Localization.Get("Message_Cancel_LowSpec"),
					OnLowSpecOk,
					null
				);
			}

		}

		// Recorded after the checks above, so they run once per play count.
		m_gamePlayCount = MonoSingletonNoCreate<AccountManager>.Instance.PlayCount;
	}
	
	void PlayPowerUp()
	{
		CloseAllPanelAndPlay(PlayPowerUpPanel);
	}

	void PlayPowerUpPanel()
	{
		PanelPowerUp panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelPowerUp>();
		panel.eventBack = OnPowerUpOut;
		panel.eventNext = OnPowerUpNext;

		PanelCoins panelCoins = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>();
		panelCoins.SetData(false, true);

		UIPopupPanelManager.Play(panel, panelCoins);
	}

	void PlayWinAPrize()
	{
		CloseAllPanelAndPlay(PlayWinAPrizePanel);
	}

	void PlayWinAPrizePanel()
	{
		PanelWinPrize panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelWinPrize>();
		panel.eventBack = OnWinPrizeBack;
		panel.eventStart = OnWinPrizeStart;
		panel.SetData(-1);

		PanelCoins panelCoins = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>();
		panelCoins.SetData(false, true);

		UIPopupPanelManager.Play(panel, panelCoins);
	}

	void PlayNewBall(int ballId)
	{
		m_newBallId = ballId;

		CloseAllPanelAndPlay(PlayNewBallPanel);
	}

	void PlayNewBallPanel()
	{
		PanelNewBall panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelNewBall>();
		panel.eventBack = OnNewBallBack;
		panel.eventStart = OnNewBallStart;
		panel.SetData(m_newBallId);

		UIPopupPanelManager.Play(panel);
	}

	void GoMain()
	{
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Main);
	}

	void GoSetting()
	{
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Setting);
	}

	void OnNewRecordNext()
	{
		PlayResult();
	}

	void OnVideoShare()
	{
		MonoSingletonNoCreate<VideoShareManager>.Instance.PlayLastRecordVideo();
	}

	void OnEarnVideoAd()
	{
		// The ad is shown only if the account allows the reward now; only a successful completion
		// leads to WaitAndEarn.
		if (MonoSingletonNoCreate<AccountManager>.Instance.IsShowEarnVideoAd())
		{
			MonoSingletonNoCreate<AdManager>.Instance.ShowVideoAd(OnVideoAdComplete);
		}
	}

	void OnNext()
	{
		StartCoroutine(WaitPanelAndGoMain());
	}

	void OnVideoAdComplete(bool isSuccess)
	{
		if (isSuccess)
		{
			StartCoroutine(WaitAndEarn());
		}
	}

	void OnWinAPrize()
	{
		PlayWinAPrize();
	}

	void OnBuySaleBall(int ballId)
	{
		MonoSingletonNoCreate<ShopManager>.Instance.PurchaseBall(ballId);
	}

	void OnPowerUp()
	{
		PlayPowerUp();
	}

	void OnSetting()
	{
		GoSetting();
	}

	void OnPowerUpOut()
	{
		PlayResult();
	}
	
	void OnPowerUpNext()
	{
		GoMain();
	}

	void OnWinPrizeBack()
	{
		PlayResult();
	}

	void OnWinPrizeStart()
	{
		GoMain();
	}

	void OnNewBallStart()
	{
		GoMain();
	}

	void OnNewBallBack()
	{
		PanelResult panelResult = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelResult>();
		// Clears the sale ball before the result screen returns, since PlayResultPanel does not
		// call SetData again for the same play.
		panelResult.SetData(-1);
		PlayResult();
	}

	void OnCollectedSet(int collectionId)
	{
		PanelWinPrize panelWinPrize = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelWinPrize>();
		// While the prize panel is active, set completion is not opened here.
		if (!panelWinPrize._activeSelf)
		{
			StartCoroutine(WaitNewBallAndOpenCollectionSet(collectionId));
		}
	}

	void OnAddBall(int ballId)
	{
		PanelWinPrize panelWinPrize = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelWinPrize>();
		if (!panelWinPrize._activeSelf)
		{
			PlayNewBall(ballId);
		}
	}

	void OnLowSpecOk()
	{
		GoSetting();
	}

	IEnumerator WaitPanelAndGoMain()
	{
		PanelResult panelResult = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelResult>();

		while (true)
		{
			if (!panelResult._activeSelf)
			{
				break;
			}
			yield return null;
		}

		GoMain();
	}

	IEnumerator WaitMainPanelOutAndOutAndPlay(Action eventPlay)
	{
		PanelPowerUp panelPowerUp = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelPowerUp>();
		PanelResult panelResult = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelResult>();
		PanelWinPrize panelWinPrize = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelWinPrize>();
		PanelNewBall panelNewBall = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelNewBall>();

		// Out is called on all four panels, whichever is showing. The loop then polls each frame
		// until none is active, and only then hides the bars and invokes the next screen.
		panelResult.Out();
		panelPowerUp.Out();
		panelWinPrize.Out();
		panelNewBall.Out();

		while (true)
		{
			if (!panelResult._activeSelf && !panelPowerUp._activeSelf && !panelWinPrize._activeSelf && !panelNewBall._activeSelf)
			{
				break;
			}
			yield return null;
		}

		PanelCoins panelCoins = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>();
		PanelGems panelGems = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems>();
		
		panelCoins.Out();
		panelGems.Out();

		Utility.SafeInvoke(eventPlay);
	}

	IEnumerator WaitAndEarn()
	{
		// Short delay after a successful video ad before the reward is granted.
		yield return new WaitForSeconds(0.2f);
		
		MonoSingletonNoCreate<AccountManager>.Instance.EarnVideoAd();
	}

	IEnumerator WaitNewBallAndOpenCollectionSet(int collectionId)
	{
		PanelNewBall panelNewBall = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelNewBall>();

		while (true)
		{
			// Continues once the new-ball panel is inactive or not in an in or out animation, then
			// opens the set display and grants the set reward.
			if (!panelNewBall._activeSelf || !panelNewBall.IsInOrOutAnimationPlaying)
			{
				break;
			}
			yield return null;
		}

		MonoSingletonNoCreate<CommonUI>.Instance.OpenCollectionSet(collectionId);
		MonoSingletonNoCreate<AccountManager>.Instance.CollectedSetReward();
	}
}
