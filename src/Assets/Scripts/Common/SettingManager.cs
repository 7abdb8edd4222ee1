/*
 * Holds user settings, reading and writing each one straight through SaveData rather than caching
 * it, and applies them to audio, localization, frame rate, physics step, resolution and texture
 * quality. Init picks a language on first run and pushes the stored audio and performance settings
 * into the engine; each Set method stores the value, applies it and then raises its change event
 * so listeners see the new state. Turning low-spec mode on also forces video recording off.
 */
using UnityEngine;

public class SettingManager : Singleton<SettingManager>
{
	public System.Action eventChangeLanguage;
	public System.Action eventChangeBgmAudio;
	public System.Action eventChangeEffectAudio;
	public System.Action eventChangeRecordVideo;
	public System.Action eventChangeLowSpec;

	private int m_initWidth;
	private int m_initHeight;

	public SettingManager()
	{
	}

	public void Init()
	{
		// Language reads as -1 when none has been saved; when the value equals Invalid, a language
		// is chosen from the device's system language and stored.
		if (Language == CommonDefine.LANGUAGE.Invalid)
		{
			InitLanguage();
		}

		MonoSingletonNoCreate<AudioManager>.Instance.SetBgaVolume(IsBgmAudio ? CommonDefine.AUDIO_BGA_VOLUME : 0f);
		MonoSingletonNoCreate<AudioManager>.Instance.SetEffectVolume(IsEffectAudio ? CommonDefine.AUDIO_EFFECT_VOLUME : 0f);

		UpdateLowSpec();
	}

	private void InitLanguage()
	{
		//default : en
		SystemLanguage sysLanguage = Application.systemLanguage;

		switch (sysLanguage)
		{
			case SystemLanguage.Korean:
				SetLanguage(CommonDefine.LANGUAGE.Korean);
				break;
			default:
				SetLanguage(CommonDefine.LANGUAGE.English);
				break;
		}
	}

	private void UpdateLowSpec()
	{
		bool isLowSpec = IsLowSpec;

		Application.targetFrameRate = isLowSpec ? CommonDefine.FRAME_RATE_LOWSPEC : CommonDefine.FRAME_RATE;
		Time.fixedDeltaTime = isLowSpec ? CommonDefine.FIXED_UPDATE_DELTA_TIME_LOWSPEC : CommonDefine.FIXED_UPDATE_DELTA_TIME;

		// The first call caches the screen size so later toggles scale from it: with 1080x1920
		// cached, low spec sets 540x960 and switching back restores 1080x1920 instead of halving
		// again.
		if (m_initWidth == 0)
			m_initWidth = Screen.width;
		if (m_initHeight == 0)
			m_initHeight = Screen.height;
		Screen.SetResolution(isLowSpec ? m_initWidth / 2 : m_initWidth, isLowSpec ? m_initHeight / 2 : m_initHeight, true);


		// A limit of 1 skips the top mipmap level, halving texture resolution in each dimension.
		QualitySettings.masterTextureLimit = (isLowSpec ? 1 : 0);
	}

	public void SetLanguage(CommonDefine.LANGUAGE language)
	{
		Language = language;
		Utility.SafeInvoke(eventChangeLanguage);
	}

	public void SetBgmAudio(bool isOn)
	{
		IsBgmAudio = isOn;
		MonoSingletonNoCreate<AudioManager>.Instance.SetBgaVolume(isOn ? CommonDefine.AUDIO_BGA_VOLUME : 0);
		Utility.SafeInvoke(eventChangeBgmAudio);
	}

	public void SetEffectAudio(bool isOn)
	{
		IsEffectAudio = isOn;
		MonoSingletonNoCreate<AudioManager>.Instance.SetEffectVolume(isOn ? CommonDefine.AUDIO_EFFECT_VOLUME : 0);
		Utility.SafeInvoke(eventChangeEffectAudio);
	}

	public void SetRecordVideo(bool isOn)
	{
		// Stored as on only when the GPU check passes, so a request to turn it on for any other
		// device saves false.
		IsRecordVideo = IsRecordVideoSupportDevice() && isOn;
		Utility.SafeInvoke(eventChangeRecordVideo);
	}

	public void SetLowSpec(bool isOn)
	{
		IsLowSpec = isOn;
		UpdateLowSpec();
		Utility.SafeInvoke(eventChangeLowSpec);
	}

	private bool IsRecordVideoSupportDevice()
	{
		string deviceName = SystemInfo.graphicsDeviceName;
		// Matches the graphics device name by substring: it must contain "Adreno" and one of the
		// listed numbers.
		if (deviceName.Contains("Adreno"))
		{
			if (deviceName.Contains("420") || deviceName.Contains("330") || deviceName.Contains("430")
					|| deviceName.Contains("225") || deviceName.Contains("220"))
				return true;
		}

		return false;
	}

	#region 저장 데이터 프로퍼티
	public CommonDefine.LANGUAGE Language
	{
		get
		{
			return (CommonDefine.LANGUAGE)Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.Setting_Language, -1);
		}
		private set
		{
			// The saved value is written even when Localization does not recognize the language
			// name; only the change of active localization is skipped.
			if (Localization.IsKnownLanguage(value.ToString()))
			{
				Localization.language = value.ToString();
			}

			Singleton<SaveData>.Instance.SaveInt(SaveData.SaveType.Setting_Language, (int)value);
		}
	}

	public bool IsBgmAudio
	{
		get
		{
			return Singleton<SaveData>.Instance.LoadBool(SaveData.SaveType.Setting_IsBgmAudio, true);
		}
		private set
		{
			Singleton<SaveData>.Instance.SaveBool(SaveData.SaveType.Setting_IsBgmAudio, value);
		}
	}

	public bool IsEffectAudio
	{
		get
		{
			return Singleton<SaveData>.Instance.LoadBool(SaveData.SaveType.Setting_IsEffectAudio, true);
		}
		private set
		{
			Singleton<SaveData>.Instance.SaveBool(SaveData.SaveType.Setting_IsEffectAudio, value);
		}
	}

	public bool IsRecordVideo
	{
		get
		{
			return Singleton<SaveData>.Instance.LoadBool(SaveData.SaveType.Setting_IsRecordVideo, IsRecordVideoSupportDevice());
		}
		private set
		{
			Singleton<SaveData>.Instance.SaveBool(SaveData.SaveType.Setting_IsRecordVideo, value);
		}
	}

	public bool IsLowSpec
	{
		get
		{
			return Singleton<SaveData>.Instance.LoadBool(SaveData.SaveType.Setting_IsLowSpec, false);
		}
		private set
		{
			Singleton<SaveData>.Instance.SaveBool(SaveData.SaveType.Setting_IsLowSpec, value);
			// Going low spec also calls SetRecordVideo(false), which stores false and raises the
			// record-video event.
			if (value)
				SetRecordVideo(false);
		}
	}
	#endregion
}
