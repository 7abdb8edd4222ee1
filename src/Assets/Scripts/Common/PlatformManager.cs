/*
 * Signs the player in through the Facebook SDK, then logs into the game server and keeps the
 * friend rankings, invitable friends and pictures that follow. Init asks the server for reference
 * data and starts Facebook. Login chains the Graph requests for my name and friends into
 * LoginGameServer, whose reply overwrites the local account and then starts LoadRank and the
 * invitable-friend request. m_isConnecting blocks overlapping logins until FinishLogin clears it,
 * closes the loading panel if one was shown and raises eventLogin. Account actions reach the
 * server only while a session exists, and every server reply passes through ParseReply, which
 * yields null on any failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;

///
/// Facebook sign-in and the game server: reference data, login, friends' rankings, invites,
/// and the server's bookkeeping of the account
///
public class PlatformManager : MonoSingletonNoCreate<PlatformManager>
{
	#region Event
	/// <summary>
	/// eventLogin gets true once the game server login succeeds, and false when any step of the
	/// login fails or on Logout.
	/// </summary>
	public Action<bool> eventLogin;
	public Action eventGetFriendWeekComplete;
	public Action eventGetFriendAllTimeComplete;
	public Action eventGetFriendCollectionComplete;
	public Action<string, Texture2D> eventPictureLoadComplete;
	public Action<bool> eventInviteComplete;
	#endregion

	private static readonly string[] READ_PERMISSIONS = { "public_profile", "user_friends" };
	private const string PICTURE_URL = "https://graph.facebook.com/{0}/picture";
	private const string INVITE_TITLE = "Bouncing Ball";
	private const string INVITE_MESSAGE = "Come and play Bouncing Ball with me!";

	private bool m_isInit = false;
	private bool m_isRefLoaded = false;
	private bool m_isConnecting = false;
	private bool m_isRankLoadComplete = false;
	private bool m_isLoadedInvitableFriend = false;
	private bool m_isShowLoading = false;
	private Dictionary<string, object> m_refData;
	/// <summary>
	/// Starts as this week's Monday computed on the device; the server's weekly_start_time replaces
	/// it at login.
	/// </summary>
	private DateTime m_weeklyStartTime = WeekStartTime(DateTime.UtcNow);

	private string m_myName = string.Empty;
	private Dictionary<string, string> m_dictFriendName = new Dictionary<string, string>();
	/// <summary>
	/// Null until the first rank load and again after Logout; the same object sits in
	/// m_vGameUserInfo, so updating it updates that list too.
	/// </summary>
	private GameUserInfo m_myGameUserInfo;
	private List<GameUserInfo> m_vGameUserInfo = new List<GameUserInfo>();
	private List<InvitableFriend> m_vInvitableFriend = new List<InvitableFriend>();
	/// <summary>
	/// A null value marks a picture still loading; a failed load removes the entry so a later
	/// request tries again.
	/// </summary>
	private Dictionary<string, Texture2D> m_dictPicture = new Dictionary<string, Texture2D>();

	#region Properties
	public bool IsRefLoaded { get { return m_isRefLoaded; } }
	public bool IsFBInit { get { return FB.IsInitialized; } }
	public bool IsFBLogin { get { return FB.IsLoggedIn; } }
	public bool IsLogin { get { return Singleton<GameServerManager>.Instance.IsLogin; } }
	public bool IsConnecting { get { return m_isConnecting; } }
	public bool IsRankLoadComplete { get { return m_isRankLoadComplete; } }
	public bool IsLoadedInvitableFriend { get { return m_isLoadedInvitableFriend; } }

	// Reference data the game server sent at Init (null until then, or when it could not be had)
	public Dictionary<string, object> RefData { get { return m_refData; } }

	/// <summary>
	/// Both getters refresh my entry and every rank on each read, so local score changes show
	/// without asking the server again.
	/// </summary>
	public GameUserInfo MyGameUserInfo { get { UpdateMyGameUserInfo(); return m_myGameUserInfo; } }
	public List<GameUserInfo> ListGameUserInfo { get { UpdateMyGameUserInfo(); return m_vGameUserInfo; } }
	public List<InvitableFriend> ListInvitableFriend { get { return m_vInvitableFriend; } }

	public DateTime CurrentWeeklyStartTime { get { return m_weeklyStartTime; } }

	// Seconds until the weekly ranking ends
	public int RemainWeeklyTime
	{
		// With a week starting Monday 00:00 and the clock at Sunday 23:00, this gives 3600; once
		// the week has passed it stays at 0.
		get { return Mathf.Max(0, (int)(m_weeklyStartTime.AddDays(7) - DateTime.UtcNow).TotalSeconds); }
	}
	#endregion

	#region Init
	// Asks the game server for the reference data and starts Facebook
	public void Init()
	{
		// m_isInit never goes back to false, so a second Init does nothing even if the reference
		// data failed to load.
		if (m_isInit)
			return;

		m_isInit = true;
		// Any old session is dropped, so IsLogin stays false until the server login answers.
		Singleton<GameServerManager>.Instance.Logout();

		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(GameServerManager.URL_REF, OnLoadRef, 1);
		FB.Init(OnFBInit);
	}

	private void OnLoadRef(WWWManager.WWWObject wwwObject)
	{
		Dictionary<string, object> reply = ParseReply(wwwObject);
		if (reply != null)
			m_refData = reply["ref"] as Dictionary<string, object>;

		// Set on failure as well, so it means the request finished, not that RefData holds
		// anything.
		m_isRefLoaded = true;
	}

	private void OnFBInit()
	{
		// a kept Facebook login goes on to the game server
		if (FB.IsLoggedIn)
			Login(false);
	}
	#endregion

	#region Login
	public void Login(bool isShowLoading)
	{
		// A call while a login runs or after it succeeded is ignored and raises no eventLogin.
		if (m_isConnecting || IsLogin)
			return;

		m_isConnecting = true;
		m_isShowLoading = isShowLoading;
		if (isShowLoading)
			UIPopupPanelManager.PlayPopup(MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLoadingFB>());

		// A Facebook login kept from before skips the sign-in dialog.
		if (FB.IsLoggedIn)
			LoadMe();
		else
			FB.LogInWithReadPermissions(READ_PERMISSIONS, OnFBLogin);
	}

	public void Logout()
	{
		FB.LogOut();
		Singleton<GameServerManager>.Instance.Logout();

		m_myGameUserInfo = null;
		m_vGameUserInfo.Clear();
		m_vInvitableFriend.Clear();
		m_dictFriendName.Clear();
		m_isRankLoadComplete = false;
		m_isLoadedInvitableFriend = false;

		Utility.SafeInvoke(eventLogin, false);
	}

	private void OnFBLogin(ILoginResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
		{
			FinishLogin(false);
			return;
		}

		MonoSingletonNoCreate<AnalyticsManager>.Instance.FacebookLogin();
		LoadMe();
	}

	// Facebook: my name, then my friends who play
	private void LoadMe()
	{
		FB.API("/me?fields=id,name", HttpMethod.GET, OnLoadMe);
	}

	private void OnLoadMe(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			FinishLogin(false);
			return;
		}

		m_myName = Convert.ToString(result.ResultDictionary["name"]);
		FB.API("/me/friends?fields=id,name", HttpMethod.GET, OnLoadFriends);
	}

	private void OnLoadFriends(IGraphResult result)
	{
		// On a Graph error the login still goes on with no friends, so the ranking then holds only
		// me.
		m_dictFriendName.Clear();
		if (string.IsNullOrEmpty(result.Error))
		{
			foreach (Dictionary<string, object> friend in GetData(result))
			{
				m_dictFriendName[Convert.ToString(friend["id"])] = Convert.ToString(friend["name"]);
			}
		}

		LoginGameServer();
	}

	// Game server: sends the account kept on this device; the server answers the account it keeps
	private void LoginGameServer()
	{
		AccountManager account = MonoSingletonNoCreate<AccountManager>.Instance;

		WWWForm form = new WWWForm();
		// The same Facebook user id becomes the game server user id in SetLogin.
		form.AddField("user_id", AccessToken.CurrentAccessToken.UserId);
		// Local counts go up here, and OnLoginGameServer then sets the account from the reply's
		// values.
		form.AddField("coin", account.ServerCoin);
		form.AddField("gem", account.Gem);
		form.AddField("boost", account.Boost);
		form.AddField("balls", Json.Serialize(account.BallList));
		form.AddField("ball_id", account.CurrentBallId);
		form.AddField("upgrade_level", account.BallUpgradeLevel);
		form.AddField("best_score", account.BestScore);
		form.AddField("weekly_score", account.WeeklyBestScore);

		// No login header yet, because the session comes back in this reply.
		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(GameServerManager.URL_LOGIN, form.data, new Dictionary<string, string>(), OnLoginGameServer);
	}

	private void OnLoginGameServer(WWWManager.WWWObject wwwObject)
	{
		Dictionary<string, object> reply = ParseReply(wwwObject);
		if (reply == null)
		{
			FinishLogin(false);
			return;
		}

		Singleton<GameServerManager>.Instance.SetLogin(AccessToken.CurrentAccessToken.UserId, Convert.ToString(reply["session"]));
		// Replaces the week start computed on the device, so RemainWeeklyTime follows the server's
		// week.
		m_weeklyStartTime = Utility.FromUtcTime(Convert.ToInt32(reply["weekly_start_time"]));

		AccountManager account = MonoSingletonNoCreate<AccountManager>.Instance;
		account.SetCoin(Convert.ToInt32(reply["coin"]));
		account.SetGem(Convert.ToInt32(reply["gem"]));
		account.SetBoost(Convert.ToInt32(reply["boost"]));
		account.SetBallUpgradeLevel(Convert.ToInt32(reply["upgrade_level"]));
		account.UpdateMyBall(ToIntList(reply["balls"]), Convert.ToInt32(reply["ball_id"]));
		account.SetUserBestRecord(Convert.ToInt32(reply["best_score"]));
		account.SetUserWeeklyBestRecord(Convert.ToInt32(reply["weekly_score"]));

		int lastWeekRank = Convert.ToInt32(reply["last_week_rank"]);
		// A rank of -1 means there is no last-week reward to hand over.
		if (lastWeekRank != -1)
		{
			account.SetLastWeekReward(lastWeekRank,
				Convert.ToInt32(reply["last_week_coin"]),
				Convert.ToInt32(reply["last_week_gem"]),
				Convert.ToInt32(reply["last_week_boost"]),
				Convert.ToInt32(reply["last_week_friend"]));
		}

		// eventLogin fires before the ranks arrive; listeners wait for IsRankLoadComplete or the
		// rank events.
		FinishLogin(true);

		LoadRank();
		FB.API("/me/invitable_friends?fields=id,name,picture", HttpMethod.GET, OnLoadInvitableFriend);
	}

	private void FinishLogin(bool isSuccess)
	{
		m_isConnecting = false;
		// The panel is closed only when this login opened it.
		if (m_isShowLoading)
		{
			MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelLoadingFB>().Out();
			m_isShowLoading = false;
		}

		Utility.SafeInvoke(eventLogin, isSuccess);
	}
	#endregion

	#region Rank
	// Scores of me and my friends who play
	private void LoadRank()
	{
		// My id goes first, then every friend's id; UserId was set by SetLogin before this runs.
		List<string> vId = new List<string>(m_dictFriendName.Keys);
		vId.Insert(0, Singleton<GameServerManager>.Instance.UserId);

		WWWForm form = new WWWForm();
		form.AddField("ids", Json.Serialize(vId));

		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(GameServerManager.URL_RANK, form.data, Singleton<GameServerManager>.Instance.MakeLoginHeader(), OnLoadRank);
	}

	private void OnLoadRank(WWWManager.WWWObject wwwObject)
	{
		// The list is rebuilt with me first; even when the reply fails it holds my entry, the load
		// is marked complete and the events still fire.
		m_vGameUserInfo.Clear();
		m_myGameUserInfo = new GameUserInfo() { id = Singleton<GameServerManager>.Instance.UserId, name = m_myName, isMe = true };
		m_vGameUserInfo.Add(m_myGameUserInfo);

		Dictionary<string, object> reply = ParseReply(wwwObject);
		if (reply != null)
		{
			foreach (object one in (List<object>)reply["users"])
			{
				Dictionary<string, object> user = (Dictionary<string, object>)one;
				string name;
				// Users who are not in the friend list are skipped, so every friend entry has a
				// name.
				if (!m_dictFriendName.TryGetValue(Convert.ToString(user["id"]), out name))
					continue;

				GameUserInfo info = new GameUserInfo() { id = Convert.ToString(user["id"]), name = name };
				info.weeklyScore = Convert.ToInt32(user["weekly_score"]);
				info.allTimeScore = Convert.ToInt32(user["all_time_score"]);
				SetCollection(info, ToIntList(user["balls"]));
				m_vGameUserInfo.Add(info);
			}
		}

		UpdateMyGameUserInfo();
		m_isRankLoadComplete = true;

		Utility.SafeInvoke(eventGetFriendWeekComplete);
		Utility.SafeInvoke(eventGetFriendAllTimeComplete);
		Utility.SafeInvoke(eventGetFriendCollectionComplete);
	}

	// My entry follows the account kept on this device, the ranks follow the scores
	private void UpdateMyGameUserInfo()
	{
		// Nothing to refresh before the first rank load or after Logout.
		if (m_myGameUserInfo == null)
			return;

		AccountManager account = MonoSingletonNoCreate<AccountManager>.Instance;
		m_myGameUserInfo.weeklyScore = account.WeeklyBestScore;
		m_myGameUserInfo.allTimeScore = account.BestScore;
		m_myGameUserInfo.collectionSetCount = account.CollectionSetCount;
		m_myGameUserInfo.collectionLegendBallCount = account.LegendBallCount;
		m_myGameUserInfo.collectionRareBallCount = account.RareBallCount;
		m_myGameUserInfo.collectionNormalBallCount = account.NormalBallCount;

		UpdateRank();
	}

	private void SetCollection(GameUserInfo info, List<int> vBallId)
	{
		Dictionary<int, int> dictCollectionCount = new Dictionary<int, int>();
		foreach (int ballId in vBallId)
		{
			// Ball ids that GetBall does not know are not counted.
			CommonDefine.Ball ball = CommonDefine.GetBall(ballId);
			if (ball == null)
				continue;

			switch (ball.ballGradeType)
			{
				case CommonDefine.BALLGRADETYPE.LEGEND:	info.collectionLegendBallCount++;	break;
				case CommonDefine.BALLGRADETYPE.RARE:	info.collectionRareBallCount++;		break;
				case CommonDefine.BALLGRADETYPE.NORMAL:	info.collectionNormalBallCount++;	break;
			}

			int count;
			// TryGetValue leaves count at 0 for a collection seen for the first time.
			dictCollectionCount.TryGetValue(ball.collectionId, out count);
			dictCollectionCount[ball.collectionId] = count + 1;
		}

		foreach (KeyValuePair<int, int> pair in dictCollectionCount)
		{
			CommonDefine.BallCollection collection = CommonDefine.GetBallCollection(pair.Key);
			// A set counts as complete when the balls counted for a collection match its size:
			// three counted balls of a three-ball collection add 1.
			if (collection != null && collection.vBallId.Count == pair.Value)
				info.collectionSetCount++;
		}
	}

	// Ranks 1.. by weekly score, all time score and collection
	private void UpdateRank()
	{
		// Sorting a copy keeps m_vGameUserInfo in its own order, with me first.
		List<GameUserInfo> vInfo = new List<GameUserInfo>(m_vGameUserInfo);
		foreach (GameUserInfo info in vInfo)
		{
			info.weeklyRankAvailable = true;
			info.allTimeRankAvailable = true;
			info.collectionRankAvailable = true;
			info.weeklyRank = 0;
			info.allTimeRank = 0;
			info.collectionRank = 0;
		}

		vInfo.Sort(GameUserInfo.SortWeeklyRank);
		// Ranks follow the sorted position, so equal scores still get different ranks: three users
		// get 1, 2 and 3.
		for (int i = 0; i < vInfo.Count; ++i)
			vInfo[i].weeklyRank = i + 1;

		vInfo.Sort(GameUserInfo.SortAllTimeRank);
		for (int i = 0; i < vInfo.Count; ++i)
			vInfo[i].allTimeRank = i + 1;

		vInfo.Sort(GameUserInfo.SortCollectionRank);
		for (int i = 0; i < vInfo.Count; ++i)
			vInfo[i].collectionRank = i + 1;
	}
	#endregion

	#region Picture
	// The picture of a user, or null while it loads (eventPictureLoadComplete follows)
	public Texture2D GetUserPicture(string id)
	{
		Texture2D tex;
		// A cached texture, or null while its load is running, returns without sending another
		// request.
		if (m_dictPicture.TryGetValue(id, out tex))
			return tex;

		// The null placeholder keeps repeated calls from sending the same request again.
		m_dictPicture[id] = null;
		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(string.Format(PICTURE_URL, id), (wwwObject) => OnPictureLoad(id, wwwObject), 1);
		return null;
	}

	private void OnPictureLoad(string id, WWWManager.WWWObject wwwObject)
	{
		if (!MonoSingleton<WWWManager>.Instance.IsSuccess(wwwObject))
		{
			m_dictPicture.Remove(id);
			return;
		}

		Texture2D tex = wwwObject.www.texture;
		m_dictPicture[id] = tex;
		Utility.SafeInvoke(eventPictureLoadComplete, id, tex);
	}
	#endregion

	#region Invite
	private void OnLoadInvitableFriend(IGraphResult result)
	{
		m_vInvitableFriend.Clear();
		if (string.IsNullOrEmpty(result.Error))
		{
			foreach (Dictionary<string, object> friend in GetData(result))
			{
				// Each friend's picture address sits under picture, then data, then url.
				Dictionary<string, object> picture = (Dictionary<string, object>)((Dictionary<string, object>)friend["picture"])["data"];
				m_vInvitableFriend.Add(new InvitableFriend()
				{
					id = Convert.ToString(friend["id"]),
					name = Convert.ToString(friend["name"]),
					pictureUrl = Convert.ToString(picture["url"])
				});
			}
		}

		// An empty list counts as not loaded, so the flag is true only when at least one friend
		// came back.
		m_isLoadedInvitableFriend = m_vInvitableFriend.Count > 0;
	}

	public void Invite(List<string> vId)
	{
		// Success comes back through eventInviteComplete; an error or a cancel gives false.
		FB.AppRequest(INVITE_MESSAGE, vId, INVITE_TITLE, OnInvite);
	}

	private void OnInvite(IAppRequestResult result)
	{
		Utility.SafeInvoke(eventInviteComplete, string.IsNullOrEmpty(result.Error) && !result.Cancelled);
	}
	#endregion

	#region Account
	/// <summary>
	/// Each of these posts one action through SendAction; the reply is not read, and nothing is
	/// sent without a session.
	/// </summary>
	public void UseCoin(int coin) { SendAction("use_coin", coin); }
	public void GainCoin(int coin) { SendAction("gain_coin", coin); }
	public void GainCoinFromVideo(int coin) { SendAction("gain_coin_video", coin); }
	public void BuyCoin(int coin) { SendAction("buy_coin", coin); }
	public void UseGem(int gem) { SendAction("use_gem", gem); }
	public void GainGem(int gem) { SendAction("gain_gem", gem); }
	public void BuyGem(int gem) { SendAction("buy_gem", gem); }
	public void UseBoost(int boost) { SendAction("use_boost", boost); }
	public void GainBoost(int boost) { SendAction("gain_boost", boost); }
	public void BuyBoost(int boost) { SendAction("buy_boost", boost); }
	public void SelectBall(int ballId) { SendAction("select_ball", ballId); }
	public void BallPowerUp(int level) { SendAction("power_up", level); }
	public void ReceiveMemberReward() { SendAction("receive_reward", 0); }
	public void AddBall(int ballId) { SendAction("add_ball", ballId); }

	// Score of the game played, and the coins it earned
	public void EndGame(int score, int coin)
	{
		// Like SendAction, but it also sends the coins, and it is dropped when there is no
		// session.
		if (IsLogin)
		{
			WWWForm form = new WWWForm();
			form.AddField("type", "end_game");
			form.AddField("value", score);
			form.AddField("coin", coin);
			MonoSingleton<WWWManager>.Instance.LoadWWWAsync(GameServerManager.URL_ACTION, form.data, Singleton<GameServerManager>.Instance.MakeLoginHeader(), null);
		}
	}

	private void SendAction(string type, int value)
	{
		if (!IsLogin)
			return;

		WWWForm form = new WWWForm();
		form.AddField("type", type);
		form.AddField("value", value);
		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(GameServerManager.URL_ACTION, form.data, Singleton<GameServerManager>.Instance.MakeLoginHeader(), null);
	}
	#endregion

	#region Helper
	// The server's reply when it answered {"result":1,...}, otherwise null
	private Dictionary<string, object> ParseReply(WWWManager.WWWObject wwwObject)
	{
		if (!MonoSingleton<WWWManager>.Instance.IsSuccess(wwwObject))
			return null;

		Dictionary<string, object> reply = Json.Deserialize(wwwObject.www.text) as Dictionary<string, object>;
		object result;
		// {"result":1,...} is returned whole; {"result":0}, a missing result key or text that is
		// not a JSON object gives null.
		if (reply == null || !reply.TryGetValue("result", out result) || Convert.ToInt32(result) != 1)
			return null;

		return reply;
	}

	private static IEnumerable<object> GetData(IGraphResult result)
	{
		// Graph replies hold their list under data; this cast expects that list.
		return (List<object>)result.ResultDictionary["data"];
	}

	private static List<int> ToIntList(object obj)
	{
		List<int> vInt = new List<int>();
		foreach (object one in (List<object>)obj)
			vInt.Add(Convert.ToInt32(one));
		return vInt;
	}

	// Weeks start on Monday 00:00 UTC
	private static DateTime WeekStartTime(DateTime utcNow)
	{
		// DayOfWeek counts Sunday as 0, so Sunday gives (0 + 6) % 7 = 6, Monday gives 0 and
		// Wednesday gives 2; Date drops the time of day.
		int daysFromMonday = ((int)utcNow.DayOfWeek + 6) % 7;
		return utcNow.Date.AddDays(-daysFromMonday);
	}
	#endregion
}
