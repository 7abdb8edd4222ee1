/*
 * Persists game and settings values in PlayerPrefs, storing every value as a string under a key
 * built from a SaveType enum name. Typed Save methods convert values to text and flush at once;
 * typed Load methods read the text with a default and convert it back. The constructor runs a
 * version check once when the singleton is created, wiping all PlayerPrefs if no version was ever
 * stored.
 */
using UnityEngine;
using System;

public class SaveData : Singleton<SaveData>
{
	private const int SAVE_VERSION = 1;

	public SaveData()
	{
		// A missing version key reads as 0, so a fresh install or data with no version lands in
		// the delete branch, and then version 1 is written.
		int loadVersion = LoadInt(SaveType.SaveVersion, 0);
		if (loadVersion < SAVE_VERSION)
		{
			if (loadVersion == 0)
			{
				PlayerPrefs.DeleteAll();
			}

			SaveInt(SaveType.SaveVersion, SAVE_VERSION);
		}
	}

	/// <summary>
	/// Keys come from the member names, so renaming a member orphans its stored value; the numeric
	/// values themselves are not used in keys.
	/// </summary>
	public enum SaveType
	{
		Invalid = -1,
		SaveVersion = 0,
		FirstRunGameDay,
		RunGameCount,
		PlayCount,
		WeeklyHighScore,
		WeeklyHighScoreTime,
		HighScore,
		Stage,
		BallID_New,
		BallList_New,
		IsRandomBallMode,
		PlayedBallCollectionSkill,
		BallUpgradeLevel,
		Coin,
		Gem,
		Boost,
		ShowEarnVideoAdTime,
		ShowContinueVideoAdTime,
		Rated,
		RateTimerStartDay,
		RateBtnShowCount,
		NextRateShowDay,
		NextRateShowPlayCount,
		Setting_Language,
		Setting_IsBgmAudio,
		Setting_IsEffectAudio,
		Setting_IsRecordVideo,
		Setting_IsLowSpec,
		GameServer_LoginCookie,
		GameServer_LoginCount,
		GameServer_GetAllBalls_Version,
		GameServer_GetBallPower_Version,
		GameServer_Reward_Version,
		GameServer_GetAllBalls,
		GameServer_GetBallPower,
		GameServer_Reward,
		InviteShowTime,

		MAX_NUM,
	}

	public void SaveBool(SaveType saveType, bool value)
	{
		Save(saveType, value.ToString());
	}

	public void SaveInt(SaveType saveType, int value)
	{
		Save(saveType, value.ToString());
	}

	public void SaveFloat(SaveType saveType, float value)
	{
		Save(saveType, value.ToString());
	}

	public void SaveString(SaveType saveType, string value)
	{
		Save(saveType, value);
	}

	public bool LoadBool(SaveType saveType)
	{
		// bool.ToString writes "True" or "False", which Convert.ToBoolean parses
		// case-insensitively; any other stored text throws FormatException.
		return Convert.ToBoolean(Load(saveType, "false"));
	}

	public bool LoadBool(SaveType saveType, bool defaultValue)
	{
		return Convert.ToBoolean(Load(saveType, defaultValue.ToString()));
	}

	public int LoadInt(SaveType saveType, int defaultValue)
	{
		return Convert.ToInt32(Load(saveType, defaultValue.ToString()));
	}

	public int LoadInt(SaveType saveType)
	{
		return LoadInt(saveType, 0);
	}

	public float LoadFloat(SaveType saveType, float defaultValue)
	{
		return Convert.ToSingle(Load(saveType, defaultValue.ToString()));
	}

	public float LoadFloat(SaveType saveType)
	{
		return LoadFloat(saveType, 0);
	}

	public string LoadString(SaveType saveType, string defaultValue)
	{
		return Load(saveType, defaultValue);
	}

	public string LoadString(SaveType saveType)
	{
		return LoadString(saveType, string.Empty);
	}

	public void DeleteData(SaveType saveType)
	{
		PlayerPrefs.DeleteKey(SaveTypeToStringKey(saveType));
	}

	private string Load(SaveType saveType, string defaultValue)
	{
		return PlayerPrefs.GetString(SaveTypeToStringKey(saveType), defaultValue);
	}

	private void Save(SaveType saveType, string value)
	{
		PlayerPrefs.SetString(SaveTypeToStringKey(saveType), value);
		PlayerPrefs.Save();
	}

	private string SaveTypeToStringKey(SaveType saveType)
	{
		return "SaveData_" + saveType.ToString();
	}
}
