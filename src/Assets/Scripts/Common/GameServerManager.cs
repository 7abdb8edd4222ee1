using System;
using System.Collections.Generic;

///
/// Game server address and login session
///
public class GameServerManager
{
	#region Url
	// Setting naming the game server, and its address when unset
	public const string SERVER_URL_ENV = "BOUNCINGBALL_SERVER";
	public const string SERVER_URL_DEFAULT = "http://localhost:8080/";

	// Pages of the game server
	public const string URL_REF = "ref.php";
	public const string URL_LOGIN = "login.php";
	public const string URL_RANK = "rank.php";
	public const string URL_ACTION = "action.php";
	public const string URL_VALIDATE_PURCHASE = "validate_play_purchase.php";
	#endregion

	#region Header
	public const string HEADER_USER_ID = "User-Id";
	public const string HEADER_SESSION = "Session";
	#endregion

	private string m_userId = string.Empty;
	private string m_session = string.Empty;

	public string ServerUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable(SERVER_URL_ENV);
			if (string.IsNullOrEmpty(url))
				url = SERVER_URL_DEFAULT;

			return url.EndsWith("/") ? url : url + "/";
		}
	}

	public bool IsLogin
	{
		get { return !string.IsNullOrEmpty(m_session); }
	}

	public string UserId
	{
		get { return m_userId; }
	}

	// A page of the game server, or the url itself when it is absolute
	public string MakeUrl(string url)
	{
		if (url.Contains("://"))
			return url;

		return ServerUrl + url;
	}

	public void SetLogin(string userId, string session)
	{
		m_userId = userId;
		m_session = session;
	}

	public void Logout()
	{
		m_userId = string.Empty;
		m_session = string.Empty;
	}

	public Dictionary<string, string> MakeLoginHeader()
	{
		Dictionary<string, string> dicHeader = new Dictionary<string, string>();
		dicHeader.Add(HEADER_USER_ID, m_userId);
		dicHeader.Add(HEADER_SESSION, m_session);
		return dicHeader;
	}
}
