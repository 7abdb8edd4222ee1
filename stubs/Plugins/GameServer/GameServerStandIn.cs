// Stand-in for the game's server, answered in-process: Register() hands it to the engine's WWW at the address
// GameServerManager names (setting BOUNCINGBALL_SERVER). It keeps each user's account and scores in memory and
// answers the game's pages with JSON ({"result":1,...}, or {"result":0,"error":...}):
//   ref.php       reference data: {"ref":{"Define":{}}} (no tables or constants newer than the game's own)
//   login.php     stores a new user's account as sent, answers the kept account, this week's start and last
//                 week's reward (rank among the user and friends, or -1)
//   rank.php      weekly, all-time scores and balls of the asked ids that the server knows
//   action.php    coins, gems, boosts, balls, power-up, reward and game results on the kept account
//   validate_play_purchase.php  refuses, unless a test sets AcceptPurchase
// Friends from the setting BOUNCINGBALL_FRIENDS ("id:name:score;...") who have a score are known users with
// that score this week, and a new user's friends. The setting BOUNCINGBALL_LAST_WEEK ("id:score;...") holds last
// week's scores the server kept (the local player's id is 100000); a last week's ranking needs a friend in it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using MiniJSON;
using UnityEngine;

public class GameServerStandIn
{
	class User
	{
		public string id;
		public string session;
		public int coin;
		public int gem;
		public int boost;
		public List<int> balls = new List<int>();
		public int ballId;
		public int upgradeLevel;
		public int bestScore;
		public int weeklyScore;
		public DateTime weekStart;
		public int lastWeekScore;
		public DateTime lastWeekStart;
		public bool isRewardReceived;
		public List<string> friends = new List<string>();
	}

	// Set by a test: purchase validation accepts
	public static bool AcceptPurchase;

	string m_url;
	Dictionary<string, User> m_users = new Dictionary<string, User>();
	Dictionary<string, int> m_lastWeekScores = new Dictionary<string, int>();
	List<string> m_friendIds = new List<string>();

	public static void Register()
	{
		AcceptPurchase = false;
		GameServerStandIn server = new GameServerStandIn(Singleton<GameServerManager>.Instance.ServerUrl);
		WWW.RegisterServer(server.m_url, server.Answer);
	}

	GameServerStandIn(string url)
	{
		m_url = url;

		string lastWeek = Environment.GetEnvironmentVariable("BOUNCINGBALL_LAST_WEEK");
		foreach (string entry in (lastWeek ?? string.Empty).Split(';'))
		{
			string[] parts = entry.Split(':');
			int score;
			if (parts.Length == 2 && int.TryParse(parts[1], out score))
				m_lastWeekScores[parts[0]] = score;
		}

		string setting = Environment.GetEnvironmentVariable("BOUNCINGBALL_FRIENDS");
		if (string.IsNullOrEmpty(setting))
			return;

		foreach (string entry in setting.Split(';'))
		{
			string[] parts = entry.Split(':');
			int score;
			if (parts.Length < 3 || !int.TryParse(parts[2], out score))
				continue;

			m_users[parts[0]] = new User() { id = parts[0], bestScore = score, weeklyScore = score, weekStart = WeekStart() };
			SetLastWeek(m_users[parts[0]]);
			m_friendIds.Add(parts[0]);
		}
	}

	void SetLastWeek(User user)
	{
		int score;
		if (!m_lastWeekScores.TryGetValue(user.id, out score))
			return;

		user.lastWeekStart = WeekStart().AddDays(-7);
		user.lastWeekScore = score;
	}

	WWWResponse Answer(WWWRequest request)
	{
		string page = request.url.Substring(m_url.Length).Split('?')[0];
		Dictionary<string, string> form = ParseForm(request);
		RollWeek();

		Dictionary<string, object> reply;
		switch (page)
		{
			case GameServerManager.URL_REF:
				reply = Ok();
				reply["ref"] = new Dictionary<string, object>() { { "Define", new Dictionary<string, object>() } };
				break;
			case GameServerManager.URL_LOGIN:
				reply = Login(form);
				break;
			case GameServerManager.URL_RANK:
				reply = Rank(LoginUser(request), form);
				break;
			case GameServerManager.URL_ACTION:
				reply = DoAction(LoginUser(request), form);
				break;
			case GameServerManager.URL_VALIDATE_PURCHASE:
				Debug.Log("[GameServer] purchase of " + Get(form, "product_id") + (AcceptPurchase ? " accepted" : " refused"));
				reply = AcceptPurchase ? Ok() : Fail("purchase not valid");
				break;
			default:
				return Reply(404, Fail("no page " + page));
		}

		return Reply(200, reply);
	}

	#region Pages
	Dictionary<string, object> Login(Dictionary<string, string> form)
	{
		string id = Get(form, "user_id");
		if (string.IsNullOrEmpty(id))
			return Fail("no user_id");

		User user;
		if (!m_users.TryGetValue(id, out user))
		{
			user = new User()
			{
				id = id,
				coin = GetInt(form, "coin"),
				gem = GetInt(form, "gem"),
				boost = GetInt(form, "boost"),
				ballId = GetInt(form, "ball_id"),
				upgradeLevel = GetInt(form, "upgrade_level"),
				bestScore = GetInt(form, "best_score"),
				weeklyScore = GetInt(form, "weekly_score"),
				weekStart = WeekStart()
			};
			List<object> balls = Json.Deserialize(Get(form, "balls")) as List<object>;
			if (balls != null)
			{
				foreach (object ball in balls)
					user.balls.Add(Convert.ToInt32(ball));
			}
			SetLastWeek(user);
			user.friends.AddRange(m_friendIds);
			m_users[id] = user;
		}
		user.session = Guid.NewGuid().ToString("N");

		Dictionary<string, object> reply = Ok();
		reply["session"] = user.session;
		reply["coin"] = user.coin;
		reply["gem"] = user.gem;
		reply["boost"] = user.boost;
		reply["balls"] = user.balls;
		reply["ball_id"] = user.ballId;
		reply["upgrade_level"] = user.upgradeLevel;
		reply["best_score"] = user.bestScore;
		reply["weekly_score"] = user.weeklyScore;
		reply["weekly_start_time"] = (int)(WeekStart() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

		int rank;
		int friendCount;
		LastWeekRank(user, out rank, out friendCount);
		reply["last_week_rank"] = rank;
		reply["last_week_coin"] = RewardCoin(rank);
		reply["last_week_gem"] = RewardGem(rank);
		reply["last_week_boost"] = RewardBoost(rank);
		reply["last_week_friend"] = friendCount;
		return reply;
	}

	Dictionary<string, object> Rank(User user, Dictionary<string, string> form)
	{
		if (user == null)
			return Fail("not logged in");

		List<object> ids = Json.Deserialize(Get(form, "ids")) as List<object> ?? new List<object>();
		List<object> users = new List<object>();
		user.friends.Clear();
		foreach (object one in ids)
		{
			string id = Convert.ToString(one);
			if (id != user.id)
				user.friends.Add(id);

			User other;
			if (!m_users.TryGetValue(id, out other))
				continue;

			users.Add(new Dictionary<string, object>()
			{
				{ "id", other.id },
				{ "weekly_score", other.weeklyScore },
				{ "all_time_score", other.bestScore },
				{ "balls", other.balls }
			});
		}

		Dictionary<string, object> reply = Ok();
		reply["users"] = users;
		return reply;
	}

	Dictionary<string, object> DoAction(User user, Dictionary<string, string> form)
	{
		if (user == null)
			return Fail("not logged in");

		int value = GetInt(form, "value");
		switch (Get(form, "type"))
		{
			case "use_coin":		user.coin -= value;		break;
			case "gain_coin":
			case "gain_coin_video":
			case "buy_coin":		user.coin += value;		break;
			case "use_gem":			user.gem -= value;		break;
			case "gain_gem":
			case "buy_gem":			user.gem += value;		break;
			case "use_boost":		user.boost -= value;	break;
			case "gain_boost":
			case "buy_boost":		user.boost += value;	break;
			case "select_ball":		user.ballId = value;	break;
			case "power_up":		user.upgradeLevel = value;	break;
			case "add_ball":
				if (!user.balls.Contains(value))
					user.balls.Add(value);
				break;
			case "receive_reward":
				int rank;
				int friendCount;
				LastWeekRank(user, out rank, out friendCount);
				if (rank != -1)
				{
					user.coin += RewardCoin(rank);
					user.gem += RewardGem(rank);
					user.boost += RewardBoost(rank);
					user.isRewardReceived = true;
				}
				break;
			case "end_game":
				user.coin += GetInt(form, "coin");
				user.bestScore = Math.Max(user.bestScore, value);
				user.weeklyScore = Math.Max(user.weeklyScore, value);
				break;
			default:
				return Fail("no action " + Get(form, "type"));
		}
		return Ok();
	}
	#endregion

	#region Week
	// Weeks start on Monday 00:00 UTC
	static DateTime WeekStart()
	{
		DateTime now = DateTime.UtcNow;
		return now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
	}

	// A new week keeps the finished week's score as last week's
	void RollWeek()
	{
		DateTime weekStart = WeekStart();
		foreach (User user in m_users.Values)
		{
			if (user.weekStart >= weekStart)
				continue;

			user.lastWeekStart = user.weekStart;
			user.lastWeekScore = user.weeklyScore;
			user.weeklyScore = 0;
			user.weekStart = weekStart;
			user.isRewardReceived = false;
		}
	}

	// Rank of last week's score among the user and the friends, -1 without a score or once received
	void LastWeekRank(User user, out int rank, out int friendCount)
	{
		rank = -1;
		friendCount = 0;
		DateTime lastWeek = WeekStart().AddDays(-7);
		if (user.isRewardReceived || user.lastWeekStart != lastWeek || user.lastWeekScore <= 0)
			return;

		rank = 1;
		foreach (string id in user.friends)
		{
			User friend;
			if (!m_users.TryGetValue(id, out friend) || friend.lastWeekStart != lastWeek || friend.lastWeekScore <= 0)
				continue;

			++friendCount;
			if (friend.lastWeekScore > user.lastWeekScore)
				++rank;
		}
		if (friendCount == 0)
			rank = -1;
	}

	static int RewardCoin(int rank) { return rank == -1 ? 0 : rank == 1 ? 300 : rank == 2 ? 200 : rank == 3 ? 100 : 50; }
	static int RewardGem(int rank) { return rank == 1 ? 3 : rank == 2 || rank == 3 ? 1 : 0; }
	static int RewardBoost(int rank) { return rank >= 1 && rank <= 3 ? 1 : 0; }
	#endregion

	#region Helper
	User LoginUser(WWWRequest request)
	{
		string id = null;
		string session = null;
		if (request.headers != null)
		{
			foreach (KeyValuePair<string, string> header in request.headers)
			{
				if (string.Equals(header.Key, GameServerManager.HEADER_USER_ID, StringComparison.OrdinalIgnoreCase))
					id = header.Value;
				else if (string.Equals(header.Key, GameServerManager.HEADER_SESSION, StringComparison.OrdinalIgnoreCase))
					session = header.Value;
			}
		}

		User user;
		if (id == null || !m_users.TryGetValue(id, out user) || user.session != session)
			return null;
		return user;
	}

	// Fields of the url's query and of the posted form (application/x-www-form-urlencoded)
	static Dictionary<string, string> ParseForm(WWWRequest request)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		int query = request.url.IndexOf('?');
		string text = query >= 0 ? request.url.Substring(query + 1) : string.Empty;
		if (request.postData != null && request.postData.Length > 0)
			text += "&" + Encoding.UTF8.GetString(request.postData);

		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0)
				continue;

			int equal = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(equal >= 0 ? pair.Substring(0, equal) : pair);
			form[key] = equal >= 0 ? WebUtility.UrlDecode(pair.Substring(equal + 1)) : string.Empty;
		}
		return form;
	}

	static string Get(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : string.Empty;
	}

	static int GetInt(Dictionary<string, string> form, string key)
	{
		int value;
		int.TryParse(Get(form, key), out value);
		return value;
	}

	static Dictionary<string, object> Ok()
	{
		return new Dictionary<string, object>() { { "result", 1 } };
	}

	static Dictionary<string, object> Fail(string error)
	{
		return new Dictionary<string, object>() { { "result", 0 }, { "error", error } };
	}

	static WWWResponse Reply(int status, Dictionary<string, object> reply)
	{
		return new WWWResponse()
		{
			status = status,
			body = Encoding.UTF8.GetBytes(Json.Serialize(reply))
		};
	}
	#endregion
}
