/*
 * Startup phase. On first entry it shows the logo and records launch counts. When the logo stops,
 * or on any later entry, it shows the loading panel, initializes the managers, and waits in a
 * coroutine for reference data, login and ranking state, and for all popups to close. It then
 * switches to the main phase. m_isPlayedLogo limits the logo to one showing per instance.
 */
using UnityEngine;
using System.Collections;

public class PhaseInitialize : PhaseBase
{
	bool m_isPlayedLogo;

	public PhaseInitialize()
	{

	}

	protected override void OnInit()
	{
	}

	protected override void OnEnter()
	{
		if (!m_isPlayedLogo)
		{
			PlayLogo();
		}
		else
		{
			PlayLoading();
		}
	}

	protected override void OnLeave()
	{
	}

	void LoadRef()
	{
		CommonDefine.LoadFromGameServer();
	}

	void PlayLogo()
	{
		m_isPlayedLogo = true;
		
		PanelLogoPM panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLogoPM>();
		// Removed again in OnLogoStop, so the handler runs once per logo play.
		panel.eventStopPanel += OnLogoStop;
		UIPopupPanelManager.Play(panel);

		int runGameCount = Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.RunGameCount, 0);
		if (runGameCount == 0)
		{
			Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.FirstRunGameDay, Utility.DayCount());
		}
		Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.RunGameCount, runGameCount + 1);
	}

	void PlayLoading()
	{
		PanelLoading panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLoading>();
		UIPopupPanelManager.Play(panel);

		CommonDefine.Load();
		
		MonoSingletonNoCreate<ShopManager>.Instance.Init();
		Singleton<SettingManager>.Instance.Init();
		MonoSingletonNoCreate<AccountManager>.Instance.Load();
		MonoSingletonNoCreate<PlatformManager>.Instance.Init();

		StopAllCoroutines();
		StartCoroutine(WaitAndGoMain());
	}

	void OnLogoStop()
	{
		PlayLoading();

		PanelLogoPM panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLogoPM>();
		panel.eventStopPanel -= OnLogoStop;
	}

	IEnumerator WaitAndGoMain()
	{
		while (true)
		{
			// Proceeds once the platform reports reference data loaded or the device has no
			// network; either way LoadFromGameServer is then called.
			if (MonoSingletonNoCreate<PlatformManager>.Instance.IsRefLoaded || Application.internetReachability == NetworkReachability.NotReachable)
			{
				LoadRef();
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}

		while (true)
		{
			if (MonoSingletonNoCreate<PlatformManager>.Instance.IsFBInit)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}

		if (MonoSingletonNoCreate<PlatformManager>.Instance.IsFBLogin)
		{
			// With a logged-in account it waits for rankings, but gives up if the network drops or
			// the platform is neither connecting nor logged in, so startup cannot hang here.
			while (true)
			{
				if (MonoSingletonNoCreate<PlatformManager>.Instance.IsRankLoadComplete)
				{
					break;
				}
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					break;
				}
				if (!MonoSingletonNoCreate<PlatformManager>.Instance.IsConnecting && !MonoSingletonNoCreate<PlatformManager>.Instance.IsLogin)
				{
					break;
				}

				yield return new WaitForSeconds(0.1f);
			}
		}

		while (true)
		{
			if (UIPopupPanelManager.CurrentLevel == 0)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Main);
	}
}
