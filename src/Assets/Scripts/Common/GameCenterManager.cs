/*
 * Signs in to Google Play Games when started and forwards the game's milestones as leaderboard
 * scores and achievement progress. OnAuthenticate stores the sign-in result and raises
 * eventChangeLogin, and until it reports success every report method sends nothing. Threshold
 * achievements unlock each level they reach, counting achievements advance by steps, and one-time
 * unlocks are remembered so each is sent once while this object lives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;

///
/// Leaderboard and achievements (Google Play Games)
///
public class GameCenterManager : MonoSingletonNoCreate<GameCenterManager>
{
	public Action eventChangeLogin;

	private bool m_isLogin = false;
	private HashSet<string> m_vUnlocked = new HashSet<string>();

	/// <summary>
	/// Paired by index with POWERUP_ACHIEVEMENTS, so both arrays must keep the same length and
	/// order.
	/// </summary>
	private static readonly int[] POWERUP_LEVELS = { 10, 30, 50, 70, 90, 100 };
	private static readonly string[] POWERUP_ACHIEVEMENTS =
	{
		GPGSIds.achievement_powerup_10, GPGSIds.achievement_powerup_30, GPGSIds.achievement_powerup_50,
		GPGSIds.achievement_powerup_70, GPGSIds.achievement_powerup_90, GPGSIds.achievement_powerup_100
	};
	/// <summary>
	/// Paired by index with SPLIT_ACHIEVEMENTS.
	/// </summary>
	private static readonly int[] SPLIT_COUNTS = { 2, 4, 6, 8 };
	private static readonly string[] SPLIT_ACHIEVEMENTS =
	{
		GPGSIds.achievement_split_2, GPGSIds.achievement_split_4, GPGSIds.achievement_split_6, GPGSIds.achievement_split_8
	};

	public bool IsLogin
	{
		get { return m_isLogin; }
	}

	#region Unity Function
	void Start()
	{
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.Authenticate(OnAuthenticate);
	}
	#endregion

	#region Public Function
	public void ShowLeaderboardUI()
	{
		if (m_isLogin)
			PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_bestscore);
	}

	public void ReportScore(int score)
	{
		if (m_isLogin)
			PlayGamesPlatform.Instance.ReportScore(score, GPGSIds.leaderboard_bestscore, null);
	}

	public void UpgradeLevel(int level)
	{
		// Every threshold reached unlocks, not only the highest: level 55 unlocks the 10, 30 and
		// 50 achievements.
		for (int i = 0; i < POWERUP_LEVELS.Length; ++i)
		{
			if (level >= POWERUP_LEVELS[i])
				Unlock(POWERUP_ACHIEVEMENTS[i]);
		}
	}

	public void CollectBall(CommonDefine.BALLGRADETYPE ballGradeType)
	{
		// Grades other than these three report nothing.
		switch (ballGradeType)
		{
			case CommonDefine.BALLGRADETYPE.NORMAL:	Increment(GPGSIds.achievement_wonderballs, 1);	break;
			case CommonDefine.BALLGRADETYPE.RARE:	Increment(GPGSIds.achievement_vunderballs, 1);	break;
			case CommonDefine.BALLGRADETYPE.LEGEND:	Unlock(GPGSIds.achievement_oh_how_wonderful);	break;
		}
	}

	public void UseBoost()
	{
		Unlock(GPGSIds.achievement_powerball);
	}

	public void DestroyWall(int count)
	{
		Increment(GPGSIds.achievement_meteors, count);
	}

	public void CollectCoin(int coin)
	{
		Increment(GPGSIds.achievement_rich, coin);
		// The same coin amount advances all three coin achievements.
		Increment(GPGSIds.achievement_make_it_rain, coin);
		Increment(GPGSIds.achievement_millionaire, coin);
	}

	public void CurveBall()
	{
		Increment(GPGSIds.achievement_curveball, 1);
	}

	public void AttachBall()
	{
		Increment(GPGSIds.achievement_slimer, 1);
	}

	public void ScreenBallCount(int count)
	{
		// A count of 5 unlocks the 2 and 4 achievements.
		for (int i = 0; i < SPLIT_COUNTS.Length; ++i)
		{
			if (count >= SPLIT_COUNTS[i])
				Unlock(SPLIT_ACHIEVEMENTS[i]);
		}
	}

	public void GetCoinItem()
	{
		Increment(GPGSIds.achievement_vortex, 1);
	}

	public void ReplayShare()
	{
		Unlock(GPGSIds.achievement_faceball);
	}
	#endregion

	#region Private Function
	private void OnAuthenticate(bool isSuccess)
	{
		m_isLogin = isSuccess;
		Utility.SafeInvoke(eventChangeLogin);
	}

	// Reported once a run
	private void Unlock(string achievementId)
	{
		// The login check comes first, so an unlock tried before sign-in is not recorded and can
		// still be sent later.
		if (m_isLogin && m_vUnlocked.Add(achievementId))
			PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, null);
	}

	private void Increment(string achievementId, int steps)
	{
		// Zero or negative steps are dropped.
		if (m_isLogin && steps > 0)
			PlayGamesPlatform.Instance.IncrementAchievement(achievementId, steps, null);
	}
	#endregion
}
