/*
 * Main-menu phase. It resets time scale, picks a random ball when that mode is on, and shows the
 * main menu with coin and gem bars, then at most one of the weekly reward or invite popups. Menu,
 * collection and prize panels call back into this class, which switches screens by closing every
 * popup and opening the next. Start waits for the menu to become inactive before changing to the
 * game phase. Music plays on the menu and collection screens and stops for the prize screen and on
 * leaving.
 */
using UnityEngine;
using System.Collections;

public class PhaseMain : PhaseBase
{
	[SerializeField] AudioClip audioBgm = null;

	public PhaseMain()
	{

	}

	protected override void OnInit()
	{
	}

	protected override void OnEnter()
	{
		// Restores normal speed so the menu runs at scale 1 whatever the previous phase set.
		Time.timeScale = 1;

		if (MonoSingletonNoCreate<AccountManager>.Instance.IsRandomBallMode)
		{
			MonoSingletonNoCreate<AccountManager>.Instance.SelectRandomBall();
		}

		StopBgm();

		PlayPanelMainmenu();

		// The weekly reward takes priority; the invite shows only when there is no reward to give.
		if (MonoSingletonNoCreate<AccountManager>.Instance.IsGetLastWeekReward)
		{
			PlayWeeklyReward();
		}
		else if (MonoSingletonNoCreate<AccountManager>.Instance.IsShowInvite)
		{
			PlayInvite();
		}
	}

	protected override void OnLeave()
	{
		StopBgm();
	}

	void PlayPanelMainmenu()
	{
		// Every screen change closes all popups first, so only the panels opened here remain.
		UIPopupPanelManager.CloseAll();

		PanelMainmenu panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelMainmenu>();
		panel.eventTryFacebookLogin = OnTryFacebookLogin;
		panel.eventCollectionBall = OnCollectionBall;
		panel.eventStart = OnStart;

		PanelCoins panelCoins = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCoins>();
		PanelGems panelGems = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems>();
		panelCoins.SetData(true, true);
		panelGems.SetData(true);

		UIPopupPanelManager.Play(panel, panelCoins, panelGems);

		PlayBgm();
	}

	void PlayPanelCollection()
	{
		UIPopupPanelManager.CloseAll();

		PanelCollection panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCollection>();
		panel.eventBack = OnCollectionBack;
		panel.eventGacha = OnGacha;
		UIPopupPanelManager.Play(panel);

		PlayBgm();
	}

	// Gacha
	void PlayGacha(int collectionId)
	{
		UIPopupPanelManager.CloseAll();

		PanelGems2 panelGem2 = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();
		panelGem2.SetData(false);
		PanelWinPrize panelWinPrize = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelWinPrize>();
		panelWinPrize.eventBack = OnWinPrizeBack;
		panelWinPrize.eventStart = OnWinPrizeStart;
		panelWinPrize.SetData(collectionId);
		UIPopupPanelManager.Play(panelWinPrize, panelGem2);

		StopBgm();
	}

	void PlayWeeklyReward()
	{
		PanelWeeklyReward panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelWeeklyReward>();
		panel.SetData(
			MonoSingletonNoCreate<AccountManager>.Instance.LastWeekRank,
			MonoSingletonNoCreate<AccountManager>.Instance.LastWeekRewardCoin,
			MonoSingletonNoCreate<AccountManager>.Instance.LastWeekRewardGem,
			MonoSingletonNoCreate<AccountManager>.Instance.LastWeekRewardBoost,
			MonoSingletonNoCreate<AccountManager>.Instance.LastWeekFriend
		);
		UIPopupPanelManager.PlayPopup(panel);

		MonoSingletonNoCreate<AccountManager>.Instance.GotLastWeekReward();
	}
	
	[ContextMenu("PlayInvite")]
	void PlayInvite()
	{
		PanelInvite panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelInvite>();
		UIPopupPanelManager.PlayPopup(panel);

		MonoSingletonNoCreate<AccountManager>.Instance.ShowInvite();
	}

	void PlayBgm()
	{
		// Skips the restart when the clip is already playing, so moving between menu and
		// collection keeps the music going.
		if (!MonoSingletonNoCreate<AudioManager>.Instance.IsPlaying(audioBgm))
		{
			MonoSingletonNoCreate<AudioManager>.Instance.PlayBGAClip(audioBgm, true);
		}
	}

	void StopBgm()
	{
		MonoSingletonNoCreate<AudioManager>.Instance.StopBGA();
	}

	void OnTryFacebookLogin()
	{
		PanelLoadingFB panelLoadingFB = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLoadingFB>();
		panelLoadingFB.SetData(true);

		MonoSingletonNoCreate<PlatformManager>.Instance.Login(true);
	}

	void OnCollectionBall()
	{
		PlayPanelCollection();
	}

	void OnStart()
	{
		StartCoroutine(WaitAndGoGame());
	}

	void OnGacha(int collectionId)
	{
		PlayGacha(collectionId);
	}

	void OnCollectionBack()
	{
		PlayPanelMainmenu();
	}

	void OnWinPrizeBack()
	{
		PlayPanelCollection();
	}

	void OnWinPrizeStart()
	{
		PlayPanelMainmenu();
	}

	IEnumerator WaitAndGoGame()
	{
		PanelMainmenu panelMainmenu = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelMainmenu>();
		while (true)
		{
			// Polls every frame until the menu panel is no longer active, then changes phase.
			if (!panelMainmenu._activeSelf)
			{
				break;
			}
			yield return null;
		}
		
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Game);
	}
}
