/*
 * Settings phase. It shows the settings panel and swaps it with the language and credits panels,
 * each swap first sending out whichever of the three is active. Close returns to the phase
 * manager's last phase. The login button either asks to confirm logout or starts a login with the
 * loading indicator.
 */
using UnityEngine;

public class PhaseSetting : PhaseBase
{
	public PhaseSetting()
	{

	}

	protected override void OnInit()
	{
	}

	protected override void OnEnter()
	{
		PlaySetting();
	}

	protected override void OnLeave()
	{
	}

	void PlaySetting()
	{
		CloseAll();

		PanelSettings panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelSettings>();
		panel.eventLanguage = OnLanguage;
		panel.eventRestoreIap = OnRestoreIap;
		panel.eventCredit = OnCredit;
		panel.eventFacebook = OnFacebook;
		panel.eventClose = OnClose;
		UIPopupPanelManager.Play(panel);
	}

	void PlayCredit()
	{
		CloseAll();

		PanelCredits panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCredits>();
		panel.eventBack = OnBack;
		panel.eventFeedback = OnFeedback;
		UIPopupPanelManager.Play(panel);
	}

	void PlayLanguage()
	{
		CloseAll();

		PanelLanguage panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLanguage>();
		panel.eventSelectLanguage = OnSelectLanguage;
		panel.eventBack = OnBack;
		UIPopupPanelManager.Play(panel);
	}

	void CloseAll()
	{
		PanelSettings panelSettings = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelSettings>();
		PanelLanguage panelLanguage = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLanguage>();
		PanelCredits panelCredits = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelCredits>();

		// Only active panels get Out, so panels already hidden are left alone.
		if (panelSettings._activeSelf)
		{
			panelSettings.Out();
		}

		if (panelLanguage._activeSelf)
		{
			panelLanguage.Out();
		}

		if (panelCredits._activeSelf)
		{
			panelCredits.Out();
		}
	}

	void OnLanguage()
	{
		PlayLanguage();
	}

	void OnRestoreIap()
	{
		MonoSingletonNoCreate<ShopManager>.Instance.RestoreProduct();
	}

	void OnCredit()
	{
		PlayCredit();
	}

	void OnFacebook()
	{
		// When logged in, logout happens only after the user confirms the message; cancel does
		// nothing.
		if (MonoSingletonNoCreate<PlatformManager>.Instance.IsLogin)
		{
			MonoSingletonNoCreate<PopupUI>.Instance.PlayMessage(
				Localization.Get("Message_Head_FacebookDisconnet"),
				Localization.Get("Message_Msg_FacebookDisconnet"),
				Localization.Get("Message_Ok_FacebookDisconnet"),
				Localization.Get("Message_Cancel_FacebookDisconnet"),
				OnLogout,
				null
			);
		}
		else
		{
			PanelLoadingFB panelLoadingFB = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLoadingFB>();
			panelLoadingFB.SetData(false);
			MonoSingletonNoCreate<PlatformManager>.Instance.Login(true);
		}
	}

	void OnLogout()
	{
		MonoSingletonNoCreate<PlatformManager>.Instance.Logout();
	}

	void OnClose()
	{
		// Goes back to the phase manager's last phase type rather than a fixed phase, so settings
		// can be opened from more than one phase.
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(MonoSingletonNoCreate<PhaseManager>.Instance.LastPhaseType);
	}

	void OnFeedback()
	{
		Application.OpenURL(CommonDefine.FEEDBACK_URL);
	}

	void OnBack()
	{
		PlaySetting();
	}

	void OnSelectLanguage(CommonDefine.LANGUAGE language)
	{
		// Applies the language at once; the language panel stays open until Back.
		Singleton<SettingManager>.Instance.SetLanguage(language);
	}
}
