// Stand-in for Google Play Games (the game's leaderboard and achievements service): sign-in succeeds for the
// local player; scores and unlocked achievements are kept and printed; increments are kept per achievement;
// the leaderboard UI prints that it would open.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform s_instance;

		bool m_isAuthenticated;
		Dictionary<string, long> m_scores = new Dictionary<string, long>();
		Dictionary<string, int> m_steps = new Dictionary<string, int>();
		HashSet<string> m_unlocked = new HashSet<string>();

		public static PlayGamesPlatform Instance
		{
			get { return s_instance; }
		}

		public static PlayGamesPlatform Activate()
		{
			s_instance = new PlayGamesPlatform();
			return s_instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			m_isAuthenticated = true;
			if (callback != null)
				callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!m_scores.TryGetValue(board, out best) || best < score)
				m_scores[board] = score;
			Debug.Log("[PlayGames] score " + score + " reported to " + board);
			if (callback != null)
				callback(m_isAuthenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (progress >= 100.0 && m_unlocked.Add(achievementID))
				Debug.Log("[PlayGames] achievement unlocked: " + achievementID);
			if (callback != null)
				callback(m_isAuthenticated);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			int total;
			m_steps.TryGetValue(achievementID, out total);
			m_steps[achievementID] = total + steps;
			if (callback != null)
				callback(m_isAuthenticated);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Debug.Log("[PlayGames] would show the leaderboard " + leaderboardId);
		}
	}
}
