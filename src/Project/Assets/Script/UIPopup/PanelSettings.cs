/*
 * Settings popup that mirrors SettingManager and PlatformManager state as on/off button pairs and
 * forwards other taps to public event fields. OnIn refreshes each display from the current values
 * and subscribes to the managers' change events, and OnOut removes the same handlers. A toggle tap
 * only writes the new value to SettingManager. The visible button swaps when the matching change
 * event calls back into an Update method, because the click handler does not refresh the display
 * itself.
 */
using UnityEngine;

public class PanelSettings : UIPopupPanel
{
	[SerializeField]
	private UILabel labelVersion;
	[SerializeField]
	private UILabel labelLanguage;
	[SerializeField]
	private GameObject btnLanguage;
	[SerializeField]
	private GameObject btnRestoreIap;
	[SerializeField]
	private GameObject btnMusicOn;
	[SerializeField]
	private GameObject btnMusicOff;
	[SerializeField]
	private GameObject btnSoundOn;
	[SerializeField]
	private GameObject btnSoundOff;
	[SerializeField]
	private GameObject btnVideoRecordOn;
	[SerializeField]
	private GameObject btnVideoRecordOff;
	[SerializeField]
	private GameObject btnLowSpecOn;
	[SerializeField]
	private GameObject btnLowSpecOff;
	[SerializeField]
	private GameObject btnEveryplay;
	[SerializeField]
	private GameObject btnCredit;
	[SerializeField]
	private GameObject btnFacebook;
	[SerializeField]
	private GameObject goFacebookLogin;
	[SerializeField]
	private GameObject goFacebookLogout;
	[SerializeField]
	private GameObject btnClose;

	public System.Action eventLanguage;
	public System.Action eventRestoreIap;
	public System.Action eventCredit;
	public System.Action eventFacebook;
	public System.Action eventClose;

	void Awake()
	{
		UIEventListener.Get(btnLanguage).onClick = OnClickFunction;
		UIEventListener.Get(btnRestoreIap).onClick = OnClickFunction;
		UIEventListener.Get(btnMusicOn).onClick = OnClickFunction;
		UIEventListener.Get(btnMusicOff).onClick = OnClickFunction;
		UIEventListener.Get(btnSoundOn).onClick = OnClickFunction;
		UIEventListener.Get(btnSoundOff).onClick = OnClickFunction;
		UIEventListener.Get(btnVideoRecordOn).onClick = OnClickFunction;
		UIEventListener.Get(btnVideoRecordOff).onClick = OnClickFunction;
		UIEventListener.Get(btnLowSpecOn).onClick = OnClickFunction;
		UIEventListener.Get(btnLowSpecOff).onClick = OnClickFunction;
		UIEventListener.Get(btnEveryplay).onClick = OnClickFunction;
		UIEventListener.Get(btnCredit).onClick = OnClickFunction;
		UIEventListener.Get(btnFacebook).onClick = OnClickFunction;
		UIEventListener.Get(btnClose).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		UpdateFacebook();
		UpdateLanguage();
		UpdateBgmAudio();
		UpdateEffectAudio();
		UpdateRecordVideo();
		UpdateLowSpec();

		labelVersion.text = Application.version;

		// These six subscriptions must match the six removals in OnOut one for one. An unmatched
		// one would keep this panel reacting to events after it closes.
		PlatformManager.Instance.eventLogin += OnLogin;
		SettingManager.Instance.eventChangeLanguage += OnChangeLanguage;
		SettingManager.Instance.eventChangeBgmAudio += OnChangeBgmAudio;
		SettingManager.Instance.eventChangeEffectAudio += OnChangeEffectAudio;
		SettingManager.Instance.eventChangeRecordVideo += OnChangeRecordVideo;
		SettingManager.Instance.eventChangeLowSpec += OnChangeLowSpec;
	}

	protected override void OnOut()
	{
		PlatformManager.Instance.eventLogin -= OnLogin;
		SettingManager.Instance.eventChangeLanguage -= OnChangeLanguage;
		SettingManager.Instance.eventChangeBgmAudio -= OnChangeBgmAudio;
		SettingManager.Instance.eventChangeEffectAudio -= OnChangeEffectAudio;
		SettingManager.Instance.eventChangeRecordVideo -= OnChangeRecordVideo;
		SettingManager.Instance.eventChangeLowSpec -= OnChangeLowSpec;
	}

	/// <summary>
	/// Exactly one of the two login objects is active, chosen from IsLogin.
	/// </summary>
	private void UpdateFacebook()
	{
		goFacebookLogin.SetActive(!PlatformManager.Instance.IsLogin);
		goFacebookLogout.SetActive(PlatformManager.Instance.IsLogin);
	}
	
	private void UpdateLanguage()
	{
		// The key is "Language_" followed by the ToString of the current Language value, so each
		// language value needs such a key in the localization table.
		labelLanguage.text = Localization.Get("Language_" + SettingManager.Instance.Language.ToString());
	}

	/// <summary>
	/// Each Update method shows the On button when its setting is true and the Off button
	/// otherwise, so exactly one button of each pair is visible.
	/// </summary>
	private void UpdateBgmAudio()
	{
		btnMusicOn.SetActive(SettingManager.Instance.IsBgmAudio);
		btnMusicOff.SetActive(!SettingManager.Instance.IsBgmAudio);
	}
	
	private void UpdateEffectAudio()
	{
		btnSoundOn.SetActive(SettingManager.Instance.IsEffectAudio);
		btnSoundOff.SetActive(!SettingManager.Instance.IsEffectAudio);
	}

	private void UpdateRecordVideo()
	{
		btnVideoRecordOn.SetActive(SettingManager.Instance.IsRecordVideo);
		btnVideoRecordOff.SetActive(!SettingManager.Instance.IsRecordVideo);
	}
	
	private void UpdateLowSpec()
	{
		btnLowSpecOn.SetActive(SettingManager.Instance.IsLowSpec);
		btnLowSpecOff.SetActive(!SettingManager.Instance.IsLowSpec);
	}

	/// <summary>
	/// isSuccess is not read; the login state is re-read from PlatformManager whatever the outcome.
	/// </summary>
	private void OnLogin(bool isSuccess)
	{
		UpdateFacebook();
	}

	private void OnChangeLanguage()
	{
		UpdateLanguage();
	}

	private void OnChangeBgmAudio()
	{
		UpdateBgmAudio();
	}

	private void OnChangeEffectAudio()
	{
		UpdateEffectAudio();
	}

	private void OnChangeRecordVideo()
	{
		UpdateRecordVideo();
	}
	
	private void OnChangeLowSpec()
	{
		UpdateLowSpec();
	}

	private void OnClickFunction(GameObject go)
	{
		// The visible button names the current state, so tapping it sets the opposite value.
		// Example: btnMusicOn, shown while music is on, calls SetBgmAudio(false).
		if (go == btnLanguage)
			Utility.SafeInvoke(eventLanguage);
		else if (go == btnRestoreIap)
			Utility.SafeInvoke(eventRestoreIap);
		else if (go == btnMusicOn)
			SettingManager.Instance.SetBgmAudio(false);
		else if (go == btnMusicOff)
			SettingManager.Instance.SetBgmAudio(true);
		else if (go == btnSoundOn)
			SettingManager.Instance.SetEffectAudio(false);
		else if (go == btnSoundOff)
			SettingManager.Instance.SetEffectAudio(true);
		else if (go == btnVideoRecordOn)
			SettingManager.Instance.SetRecordVideo(false);
		else if (go == btnVideoRecordOff)
			SettingManager.Instance.SetRecordVideo(true);
		else if (go == btnLowSpecOn)
			SettingManager.Instance.SetLowSpec(false);
		else if (go == btnLowSpecOff)
			SettingManager.Instance.SetLowSpec(true);
		else if (go == btnEveryplay)
			VideoShareManager.Instance.ShowEveryplay();
		else if (go == btnCredit)
			Utility.SafeInvoke(eventCredit);
		else if (go == btnFacebook)
			Utility.SafeInvoke(eventFacebook);
		else if (go == btnClose)
			Utility.SafeInvoke(eventClose);
	}
}
