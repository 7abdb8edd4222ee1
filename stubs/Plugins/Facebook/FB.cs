// Stand-in for the Facebook SDK, as the game's PlatformManager calls it. Init and login answer at once for a local
// player (id "100000", name "Player"); the login is kept in PlayerPrefs like the SDK keeps its access token.
// Friends come only from the setting BOUNCINGBALL_FRIENDS ("id:name:score;..."): entries with a score are friends
// who play (/me/friends), entries without one are friends to invite (/me/invitable_friends). An app request
// (invite) prints whom it would invite and succeeds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
		}

		public string UserId { get; private set; }
	}

	public static class FB
	{
		const string PLAYER_ID = "100000";
		const string PLAYER_NAME = "Player";
		const string TOKEN_KEY = "FB.AccessToken";
		const string FRIENDS_ENV = "BOUNCINGBALL_FRIENDS";

		static int s_requestCount;

		class Result : ILoginResult, IGraphResult, IAppRequestResult
		{
			public Result(string error, IDictionary<string, object> resultDictionary)
			{
				Error = error;
				ResultDictionary = resultDictionary;
			}

			public string Error { get; private set; }
			/// <summary>
			/// Always false here. The SDK reports true when the player closes its dialog without
			/// finishing.
			/// </summary>
			public bool Cancelled { get { return false; } }
			public IDictionary<string, object> ResultDictionary { get; private set; }
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			string token = PlayerPrefs.GetString(TOKEN_KEY, string.Empty);
			AccessToken.CurrentAccessToken = string.IsNullOrEmpty(token) ? null : new AccessToken(PLAYER_ID);
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// Succeeds at once with no dialog and ignores the permissions. The SDK shows a login
		/// dialog that the player can cancel or refuse.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string token = "token-" + PLAYER_ID;
			PlayerPrefs.SetString(TOKEN_KEY, token);
			PlayerPrefs.Save();
			AccessToken.CurrentAccessToken = new AccessToken(PLAYER_ID);
			Debug.Log("[Facebook] logged in as " + PLAYER_NAME);
			if (callback != null)
				callback(new Result(null, new Dictionary<string, object> { { "user_id", PLAYER_ID }, { "access_token", token } }));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			PlayerPrefs.DeleteKey(TOKEN_KEY);
			PlayerPrefs.Save();
		}

		// Graph API: /me, /me/friends, /me/invitable_friends
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			// The method argument is ignored and nothing is sent. The SDK sends the query to the
			// Graph API.
			Result result;
			string path = query.Split('?')[0];
			if (!IsLoggedIn)
				result = new Result("not logged in", null);
			else if (path == "/me")
				result = new Result(null, new Dictionary<string, object> { { "id", PLAYER_ID }, { "name", PLAYER_NAME } });
			else if (path == "/me/friends")
				result = new Result(null, new Dictionary<string, object> { { "data", Friends(true) } });
			else if (path == "/me/invitable_friends")
				result = new Result(null, new Dictionary<string, object> { { "data", Friends(false) } });
			else
				result = new Result("unknown path " + path, null);

			if (callback != null)
				callback(result);
		}

		/// <summary>
		/// Ignores the title and shows no dialog, unlike the SDK's request dialog.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			List<object> vTo = new List<object>(to);
			Debug.Log("[Facebook] would invite " + string.Join(",", vTo) + ": " + message);
			if (callback != null)
				callback(new Result(null, new Dictionary<string, object> { { "request", "request-" + (++s_requestCount) }, { "to", vTo } }));
		}

		// Friends from the setting; players have a score
		static List<object> Friends(bool isPlayer)
		{
			List<object> vFriend = new List<object>();
			string setting = Environment.GetEnvironmentVariable(FRIENDS_ENV);
			if (string.IsNullOrEmpty(setting))
				return vFriend;

			foreach (string entry in setting.Split(';'))
			{
				string[] parts = entry.Split(':');
				if (parts.Length < 2 || string.IsNullOrEmpty(parts[0]))
					continue;

				bool hasScore = parts.Length > 2 && !string.IsNullOrEmpty(parts[2]);
				if (hasScore != isPlayer)
					continue;

				Dictionary<string, object> friend = new Dictionary<string, object> { { "id", parts[0] }, { "name", parts[1] } };
				if (!isPlayer)
				{
					string url = "https://graph.facebook.com/" + parts[0] + "/picture";
					friend["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", url } } } };
				}
				vFriend.Add(friend);
			}
			return vFriend;
		}
	}
}
