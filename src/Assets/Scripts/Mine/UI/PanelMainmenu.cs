/*
 * Main menu popup that hosts a scroll view of three ranking pages (weekly, all-time and ball
 * collection), a page indicator, an ability summary and the start, collection and leaderboard
 * buttons. OnIn subscribes to account, platform, Game Center and ability events, and OnOut removes
 * the same handlers, so they run only while the panel is shown. Platform login state decides which
 * pages start. After a later successful login, a coroutine waits for rank data before filling the
 * pages. Clicks and the Facebook login request are passed out through the public Action fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelMainmenu : UIPopupPanel
{
	#region Serialize
	[SerializeField] private UIScrollView uiScrollView;
	[SerializeField] private PanelMainmenuWeekly panelMainmenuWeekly;
	[SerializeField] private PanelMainmenuAllTime panelMainmenuAllTime;
	[SerializeField] private PanelMainmenuBall panelMainmenuBall;
	[SerializeField] private PanelMainmenuPageControl panelMainmenuPageControl;
	[SerializeField] private PanelMainmenuAbility panelMainmenuAbility;
	[SerializeField] private UICenterOnChild rankCenterOnChild;
	[SerializeField] private UITexture[] texBalls;
	[SerializeField] private GameObject btnCollectionBall;
	[SerializeField] private GameObject btnStart;
	[SerializeField] private GameObject btnGameCenter;
	#endregion

	/// <summary>
	/// Last child the rank scroll view centred on; OnIn clears it so the next centring event
	/// updates the page indicator even for the same child.
	/// </summary>
	private GameObject m_currentCenterObject;
	/// <summary>
	/// Reset in OnIn and sent to analytics in OnOut.
	/// </summary>
	private int m_scrollCount;

	#region Main
	#region Unity Function
	private void Awake()
	{
		UIEventListener.Get(btnCollectionBall).onClick = OnClickFunction;
		UIEventListener.Get(btnStart).onClick = OnClickFunction;
		UIEventListener.Get(btnGameCenter).onClick = OnClickFunction;
		// Centring in the rank scroll view drives the page indicator through OnCenterRank.
		rankCenterOnChild.onCenter += OnCenterRank;
	}
	#endregion

	#region Public Function
	protected override void OnIn(bool isFirstCall)
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBall += OnChangeBall;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventLogin += OnPlatformLogin;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventGetFriendWeekComplete += OnGetFriendWeekComplete;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventGetFriendAllTimeComplete += OnGetFriendAllTimeComplete;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventGetFriendCollectionComplete += OnGetFriendCollectionComplete;
		MonoSingletonNoCreate<GameCenterManager>.Instance.eventChangeLogin += OnGameCenterLogin;
		panelMainmenuAbility.eventTimeExtend += OnAbilityTimeExtend;

		UpdateBall();
		// Assigned with = rather than +=, so repeated OnIn calls do not stack handlers.
		panelMainmenuWeekly.eventTryFacebookLogin = OnTryFacebookLogin;

		m_currentCenterObject = null;
		// Logged out, only the weekly page runs, because it shows the Facebook login prompt. The
		// other ranking pages and the indicator stay stopped until a login succeeds.
		if(MonoSingletonNoCreate<PlatformManager>.Instance.IsLogin)
		{
			panelMainmenuPageControl.Play();
			panelMainmenuWeekly.Play();
			panelMainmenuAllTime.Play();
			panelMainmenuBall.Play();
		}
		else
		{
			panelMainmenuPageControl.Stop();
			panelMainmenuWeekly.Play();
			panelMainmenuAllTime.Stop();
			panelMainmenuBall.Stop();
		}
		// Stop any running spring, shift the content back by its current offset to the origin, and
		// recentre so the first page faces the user with indicator page 0.
		uiScrollView.DisableSpring();
		uiScrollView.MoveRelative(-uiScrollView.transform.localPosition);
		uiScrollView.GetComponent<UICenterOnChild>().Recenter();
		panelMainmenuPageControl.SetPage(0);
		panelMainmenuAbility.PlayAbility();
		m_scrollCount = 0;

		UpdateGameCenter();
	}

	protected override void OnOut()
	{
		// Removes every handler OnIn added. Keep the two lists matched, or handlers keep firing on
		// a hidden panel.
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBall -= OnChangeBall;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventLogin -= OnPlatformLogin;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventGetFriendWeekComplete -= OnGetFriendWeekComplete;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventGetFriendAllTimeComplete -= OnGetFriendAllTimeComplete;
		MonoSingletonNoCreate<PlatformManager>.Instance.eventGetFriendCollectionComplete -= OnGetFriendCollectionComplete;
		MonoSingletonNoCreate<GameCenterManager>.Instance.eventChangeLogin -= OnGameCenterLogin;
		panelMainmenuAbility.eventTimeExtend -= OnAbilityTimeExtend;

		MonoSingletonNoCreate<AnalyticsManager>.Instance.MainmenuScroll(m_scrollCount);
	}

	/// <summary>
	/// Clears the three ranking lists. The page indicator and the ability panel are not touched.
	/// </summary>
	protected override void OnStopPanel()
	{
		panelMainmenuWeekly.Stop();
		panelMainmenuAllTime.Stop();
		panelMainmenuBall.Stop();
	}
	#endregion

	#region Private Function
	private void UpdateBall()
	{
		CommonDefine.Ball ballData = CommonDefine.GetBall(MonoSingletonNoCreate<AccountManager>.Instance.CurrentBallId);
		foreach (UITexture texBall in texBalls)
		{
			texBall.mainTexture = ResourceManager.LoadBallIcon(ballData.assetId);
		}
	}
	
	private void UpdateGameCenter()
	{
		// Every UIButton on the Game Center object is enabled only while the Game Center login is
		// active.
		UIButton[] buttons = btnGameCenter.GetComponents<UIButton>();
		foreach (UIButton b in buttons)
		{
			b.isEnabled = MonoSingletonNoCreate<GameCenterManager>.Instance.IsLogin;
		}
	}

	private void OnChangeBall()
	{
		UpdateBall();
	}

	/// <summary>
	/// On success the pages are filled only once rank data has loaded. On failure, the weekly page
	/// is redrawn in its logged-out form.
	/// </summary>
	private void OnPlatformLogin(bool isSuccess)
	{
		if(isSuccess)
		{
			StartCoroutine(WaitRankAndPlay());
		}
		else
		{
			panelMainmenuWeekly.UpdateInfo();
		}
	}

	private void OnGetFriendWeekComplete()
	{
		panelMainmenuWeekly.UpdateInfo();
	}

	private void OnGetFriendAllTimeComplete()
	{
		panelMainmenuAllTime.UpdateInfo();
	}

	private void OnGetFriendCollectionComplete()
	{
		panelMainmenuBall.UpdateInfo();
	}

	/// <summary>
	/// Passes the weekly page's request to this panel's own listener. It then redraws the weekly
	/// page, which hides its no-login objects while the platform reports it is connecting.
	/// </summary>
	private void OnTryFacebookLogin()
	{
		if(eventTryFacebookLogin != null) eventTryFacebookLogin();
		panelMainmenuWeekly.UpdateInfo();
	}

	private void OnAbilityTimeExtend()
	{
		// Opens the ability and gem panels as one popup, with the gem panel set up by
		// SetData(false).
		PanelAbility panelAbility = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelAbility>();
		PanelGems panelGems = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems>();
		panelGems.SetData(false);
		UIPopupPanelManager.PlayPopup(panelAbility, panelGems);
	}
	
	private void OnCenterRank(GameObject center)
	{
		// Null centres and repeats of the current centre are ignored. A centred child with none of
		// the three page components is stored, but the indicator is left as is.
		if(center != null && m_currentCenterObject != center)
		{
			if(center.GetComponent<PanelMainmenuWeekly>() != null)
			{
				panelMainmenuPageControl.SetPage(0);
			}
			else if(center.GetComponent<PanelMainmenuAllTime>() != null)
			{
				panelMainmenuPageControl.SetPage(1);
			}
			else if(center.GetComponent<PanelMainmenuBall>() != null)
			{
				panelMainmenuPageControl.SetPage(2);
			}
			m_currentCenterObject = center;
		}
	}
	
	private void OnClickFunction(GameObject go)
	{
		if(go == btnCollectionBall)
		{
			if(eventCollectionBall != null) eventCollectionBall();
		}
		else if(go == btnStart)
		{
			// The listener runs before the menu closes itself.
			if(eventStart != null) eventStart();
			Out();
		}
		else if(go == btnGameCenter)
		{
			MonoSingletonNoCreate<GameCenterManager>.Instance.ShowLeaderboardUI();
		}
	}
	#endregion
	#region Event Function
	public System.Action eventCollectionBall;
	public System.Action eventStart;
	public System.Action eventTryFacebookLogin;
	#endregion
	#endregion

	private void OnGameCenterLogin()
	{
		UpdateGameCenter();
	}

	/// <summary>
	/// Polls once per frame until the platform reports rank loading complete. The weekly page only
	/// needs UpdateInfo because OnIn already started it in both login branches.
	/// </summary>
	IEnumerator WaitRankAndPlay()
	{
		while(true)
		{
			if(MonoSingletonNoCreate<PlatformManager>.Instance.IsRankLoadComplete) break;
			yield return null;
		}

		panelMainmenuPageControl.Play();
		panelMainmenuWeekly.UpdateInfo();
		panelMainmenuAllTime.Play();
		panelMainmenuBall.Play();
	}
}
