/*
 * Drives the end-of-round result popup. It shows the last score and the weekly best, then fills
 * one of two sub-menus: a coin and power-up menu when no sale ball is set, or a sale offer for the
 * ball id passed to SetData. OnIn reads AccountManager to build the view and subscribes to its
 * coin and video-ad events, so the coin markers and the earn button stay current while the popup
 * is open. OnOut removes those handlers, so the two must stay paired. Every button routes through
 * OnClickFunction, which either handles the tap here (rating prompts, the required-ball popup,
 * image sharing) or raises one of the public event fields for the owner to act on.
 */
using UnityEngine;
using System.Collections;

public class PanelResult : UIPopupPanel
{
	[SerializeField]
	private UILabel labelScore;
	[SerializeField]
	private UILabel labelHighScore;
	[SerializeField]
	private GameObject goNewBest;
	[SerializeField]
	private GameObject goNoNewBest;

	[SerializeField]
	private GameObject coinMenuObject;
	[SerializeField]
	private UILabel labelEarnCoin;
	[SerializeField]
	private UILabel labelPowerUpLevel;
	[SerializeField]
	private GameObject btnEarnCoin;
	[SerializeField]
	private GameObject btnPowerUp;
	[SerializeField]
	private GameObject btnRequired;
	[SerializeField]
	private GameObject btnPowerUpLocked;
	[SerializeField]
	private GameObject[] objPowerMaxLevels;
	[SerializeField]
	private GameObject[] objPowerNoMaxLevels;
	[SerializeField]
	private UILabel labelPowerUpShortCoin;
	[SerializeField]
	private GameObject powerUpCoinPossibleObject;
	[SerializeField]
	private GameObject powerUpCoinImpossibleObject;
	[SerializeField]
	private GameObject powerUpPossibleObject;
	[SerializeField]
	private GameObject btnWinAPrize;
	[SerializeField]
	private GameObject winAPrizePossibleObject;

	[SerializeField]
	private GameObject saleMenuObject;
	[SerializeField]
	private UITexture texSaleBall;
	[SerializeField]
	private UILabel labelSaleNormalBallName;
	[SerializeField]
	private UILabel labelSaleRareBallName;
	[SerializeField]
	private UILabel labelSaleLegendBallName;
	[SerializeField]
	private UILabel labelSaleBallPrice;
	[SerializeField]
	private UILabel labelSaleBallDescription;
	[SerializeField]
	private GameObject btnSaleBall;

	[SerializeField]
	private GameObject btnSetting;
	[SerializeField]
	private GameObject btnShare;
	[SerializeField]
	private GameObject btnVideoShare;
	[SerializeField]
	private GameObject btnNext;

	public System.Action eventPowerUp;
	public System.Action eventVideoShare;
	public System.Action eventEarnVideoAd;
	public System.Action eventNext;
	public System.Action eventWinAPrize;
	public System.Action eventSetting;
	public System.Action<int> eventBuySaleBall;

	/// <summary>
	/// -1 means no sale ball, and OnIn then shows the coin menu. Any other value, set through
	/// SetData before the panel opens, selects the sale menu and is handed back through
	/// eventBuySaleBall when bought. It keeps its value until SetData is called again.
	/// </summary>
	private int m_saleBallId = -1;

	void Awake()
	{
		UIEventListener.Get(btnEarnCoin).onClick = OnClickFunction;
		UIEventListener.Get(btnPowerUp).onClick = OnClickFunction;
		UIEventListener.Get(btnRequired).onClick = OnClickFunction;
		UIEventListener.Get(btnPowerUpLocked).onClick = OnClickFunction;
		UIEventListener.Get(btnWinAPrize).onClick = OnClickFunction;
		UIEventListener.Get(btnSaleBall).onClick = OnClickFunction;
		UIEventListener.Get(btnSetting).onClick = OnClickFunction;
		UIEventListener.Get(btnShare).onClick = OnClickFunction;
		UIEventListener.Get(btnVideoShare).onClick = OnClickFunction;
		UIEventListener.Get(btnNext).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		labelScore.text = AccountManager.Instance.LastPlayedDataInfo.score.ToString();
		labelHighScore.text = Localization.Format("PanelResult_Best", AccountManager.Instance.WeeklyBestScore);
		goNewBest.SetActive(AccountManager.Instance.LastPlayedDataInfo.isWeeklyBestScore);
		goNoNewBest.SetActive(!AccountManager.Instance.LastPlayedDataInfo.isWeeklyBestScore);

		if (m_saleBallId == -1)
			PlayCoinMenu();
		else
			PlaySaleMenu(m_saleBallId);

		UpdateCoinPossible();

		// GetComponents returns every UIButton on the object, so all of them are enabled or
		// disabled together from IsRecoredVideo.
		var nGUIButtons = btnVideoShare.GetComponents<UIButton>();
		foreach (var nGUIButton in nGUIButtons)
			nGUIButton.isEnabled = VideoShareManager.Instance.IsRecoredVideo;

		// Handlers are added on each opening and removed in OnOut. Without that removal, a second
		// opening would add a second copy, and each coin change would run UpdateCoinPossible
		// twice.
		AccountManager.Instance.eventChangeCoin += OnChangeCoin;
		AccountManager.Instance.eventEarnVideoAd += OnEarnVideoAd;
	}

	protected override void OnOut()
	{
		AccountManager.Instance.eventChangeCoin -= OnChangeCoin;
		AccountManager.Instance.eventEarnVideoAd -= OnEarnVideoAd;
	}

	public void SetData(int saleBallId)
	{
		m_saleBallId = saleBallId;
	}

	private void PlayCoinMenu()
	{
		coinMenuObject.SetActive(true);
		saleMenuObject.SetActive(false);

		UpdateCoinPossible();

		var level = AccountManager.Instance.BallUpgradeLevel;
		labelPowerUpLevel.text = Localization.Format("Lv.Num", level);

		// isMax swaps the two object sets. At or above BALL_POWER_MAX_LEVEL the max-level objects
		// show and the others hide.
		var isMax = level >= CommonDefine.BALL_POWER_MAX_LEVEL;
		foreach (var go in objPowerMaxLevels)
			go.SetActive(isMax);
		foreach (var go in objPowerNoMaxLevels)
			go.SetActive(!isMax);

		var isPossible = AccountManager.Instance.IsBallUpgradePossible();
		// The locked button shows only below max level when IsBallUpgradePossible is false, and
		// btnRequired takes the opposite state, so this line must run before the next one reads
		// activeSelf. Example: below max and not possible gives locked on and required off; at max
		// gives locked off and required on.
		btnPowerUpLocked.SetActive(!isPossible && !isMax);
		btnRequired.SetActive(!btnPowerUpLocked.activeSelf);
		btnPowerUp.GetComponent<UIButton>().isEnabled = isPossible;

		// When IsShowRate is true, the rating prompt chain from PlayHaveFun opens on top of the
		// result menu.
		if (AccountManager.Instance.IsShowRate())
			PlayHaveFun();

		if (AccountManager.Instance.IsShowEarnVideoAd())
		{
			btnEarnCoin.SetActive(true);
			labelEarnCoin.text = Localization.Format("PanelResult_EarnCoin", CommonDefine.COIN_EARN_VIDEO_AD);
		}
		else
			btnEarnCoin.SetActive(false);

		AnalyticsManager.Instance.ShowResultCoinMenu();
	}

	private void PlaySaleMenu(int ballId)
	{
		coinMenuObject.SetActive(false);
		saleMenuObject.SetActive(true);

		var ball = CommonDefine.GetBall(ballId);
		texSaleBall.mainTexture = ResourceManager.LoadBallIcon(ball.assetId);
		// Only the name label matching the ball's grade is made visible. A grade outside these
		// three cases leaves all labels as they were.
		switch (ball.ballGradeType)
		{
			case CommonDefine.BALLGRADETYPE.NORMAL:
				labelSaleNormalBallName.gameObject.SetActive(true);
				labelSaleRareBallName.gameObject.SetActive(false);
				labelSaleLegendBallName.gameObject.SetActive(false);

				labelSaleNormalBallName.text = Localization.Get(ball.name);

				break;
			case CommonDefine.BALLGRADETYPE.RARE:
				labelSaleNormalBallName.gameObject.SetActive(false);
				labelSaleRareBallName.gameObject.SetActive(true);
				labelSaleLegendBallName.gameObject.SetActive(false);

				labelSaleRareBallName.text = Localization.Get(ball.name);

				break;
			case CommonDefine.BALLGRADETYPE.LEGEND:
				labelSaleNormalBallName.gameObject.SetActive(false);
				labelSaleRareBallName.gameObject.SetActive(false);
				labelSaleLegendBallName.gameObject.SetActive(true);

				labelSaleLegendBallName.text = Localization.Get(ball.name);

				break;
		}

		labelSaleBallPrice.text = ball.iapPay;

		// The percentage counts the sale ball as if it were already owned: owned count plus one,
		// over the collection size, truncated by the int cast. Example: 2 owned of 5 gives
		// (3/5)*100 = 60; 0 owned of 3 gives 33.
		var currComplete = AccountManager.Instance.GetBallListFromCollectionId(ball.collectionId).Count;
		var requireComplete = CommonDefine.GetBallCollection(ball.collectionId).vBallId.Count;
		labelSaleBallDescription.text = Localization.Format("PanelResult_SaleBallDescription", (int)(((float)(currComplete + 1) / (float)requireComplete) * 100));

		AnalyticsManager.Instance.ShowResultSaleMenu();
	}

	/// <summary>
	/// Recomputes the coin-dependent markers. It runs on open and again from OnChangeCoin whenever
	/// the coin balance changes.
	/// </summary>
	private void UpdateCoinPossible()
	{
		var upgradePossible = AccountManager.Instance.IsBallUpgradePossible();
		var upgradeMax = CommonDefine.BALL_POWER_MAX_LEVEL <= AccountManager.Instance.BallUpgradeLevel;
		// powerUpPossible ignores IsBallUpgradePossible and checks only level and coins, so the
		// coin-possible marker can show even when the upgrade itself is locked.
		var powerUpPossible = !upgradeMax && (AccountManager.Instance.CoinPowerUp <= AccountManager.Instance.Coin);

		powerUpCoinImpossibleObject.SetActive(!powerUpPossible);
		powerUpCoinPossibleObject.SetActive(powerUpPossible);
		// The shortfall label is written only when coins are short. Example: CoinPowerUp 500 and
		// Coin 320 shows 180.
		if (!powerUpPossible)
			labelPowerUpShortCoin.text = (AccountManager.Instance.CoinPowerUp - AccountManager.Instance.Coin).ToString();

		// This marker needs the upgrade to be allowed and enough coins. The prize marker instead
		// needs the upgrade to be disallowed and at least COIN_WIN_A_PRIZE coins, so the two are
		// never on together.
		powerUpPossibleObject.SetActive(upgradePossible && AccountManager.Instance.CoinPowerUp <= AccountManager.Instance.Coin);
		winAPrizePossibleObject.SetActive(!upgradePossible && CommonDefine.COIN_WIN_A_PRIZE <= AccountManager.Instance.Coin);
	}

	private void OpenRequiredBall()
	{
		var popupRequireBalls = PopupUI.Instance.GetPanel<PanelRequiredBall>();
		UIPopupPanelManager.PlayPopup(popupRequireBalls);
	}

	/// <summary>
	/// First step of the rating chain. Confirming leads to RateUs and declining leads to Feedback,
	/// and each of those opens its own two-choice message.
	/// </summary>
	private void PlayHaveFun()
	{
		PopupUI.Instance.PlayMessage(Localization.Get("Messgae_Head_HaveFun"), Localization.Get("Message_Msg_HaveFun"), Localization.Get("Message_Ok_HaveFun"), Localization.Get("Message_Cancel_HaveFun"), RateUs, Feedback);
	}

	private void RateUs()
	{
		PopupUI.Instance.PlayMessage(Localization.Get("Message_Head_RateUs"), Localization.Get("Message_Msg_RateUs"), Localization.Get("Message_Ok_RateUs"), Localization.Get("Message_Cancel_RateUs"), OnRateUs, OnRateUsCancel);
	}

	private void Feedback()
	{
		PopupUI.Instance.PlayMessage(Localization.Get("Message_Head_Feedback"), Localization.Get("Message_Msg_Feedback"), Localization.Get("Message_Ok_Feedback"), Localization.Get("Message_Cancel_Feedback"), OnFeedback, OnFeedbackCancel);
	}

	/// <summary>
	/// Opens the store page and records both Rated and RateYes. The feedback path records only
	/// RateYes, and both cancel handlers record RateNo.
	/// </summary>
	private void OnRateUs()
	{
		Application.OpenURL(CommonDefine.MARKET_URL);
		AccountManager.Instance.Rated();
		AccountManager.Instance.RateYes();
	}

	private void OnRateUsCancel()
	{
		AccountManager.Instance.RateNo();
	}

	private void OnFeedback()
	{
		Application.OpenURL(CommonDefine.FEEDBACK_URL);
		AccountManager.Instance.RateYes();
	}

	private void OnFeedbackCancel()
	{
		AccountManager.Instance.RateNo();
	}

	/// <summary>
	/// isFromSet is not read; every coin change triggers the same refresh.
	/// </summary>
	private void OnChangeCoin(bool isFromSet)
	{
		UpdateCoinPossible();
	}

	/// <summary>
	/// Hides the earn button once a video reward is reported, so it stays hidden for the rest of
	/// this showing.
	/// </summary>
	private void OnEarnVideoAd()
	{
		btnEarnCoin.SetActive(false);
	}

	/// <summary>
	/// The sender is compared against each button in turn, and only the first match runs. Most
	/// buttons only raise an event field through Utility.SafeInvoke and leave the outcome to
	/// whoever assigned it.
	/// </summary>
	private void OnClickFunction(GameObject go)
	{
		if (go == btnEarnCoin)
			Utility.SafeInvoke(eventEarnVideoAd);
		else if (go == btnPowerUp)
			Utility.SafeInvoke(eventPowerUp);
		else if (go == btnRequired)
			OpenRequiredBall();
		else if (go == btnPowerUpLocked)
			OpenRequiredBall();
		else if (go == btnWinAPrize)
			Utility.SafeInvoke(eventWinAPrize);
		else if (go == btnSaleBall)
			Utility.SafeInvoke(eventBuySaleBall, m_saleBallId);
		else if (go == btnSetting)
			Utility.SafeInvoke(eventSetting);
		else if (go == btnShare)
			StartCoroutine(Share());
		else if (go == btnVideoShare)
			Utility.SafeInvoke(eventVideoShare);
		else if (go == btnNext)
		{
			// eventNext is raised before Out, so its listener runs while the panel is still open
			// and still subscribed to AccountManager.
			Utility.SafeInvoke(eventNext);
			Out();
		}
	}

	/// <summary>
	/// Builds and shares an image of the score. It returns at once while ShareManager reports a
	/// share already in progress.
	/// </summary>
	private IEnumerator Share()
	{
		if (ShareManager.Instance.IsSharing)
			yield break;

		CaptureManager.Instance.PlayScore(AccountManager.Instance.LastPlayedDataInfo.score);
		// Waits one frame after PlayScore before CaptureLogo runs; StopScore then ends the score
		// display once the capture is taken.
		yield return null;
		var texLogo = CaptureManager.Instance.CaptureLogo();
		CaptureManager.Instance.StopScore();
		// The merged texture combines the game-over screenshot held by PhaseGame with the captured
		// logo image, in that array order.
		var tex = CaptureManager.Instance.MergeTexture(new Texture2D[] { PhaseGame.Instance.TexGameOverShot, texLogo });

		// The file is named from the current UTC time given by Utility and placed in the temporary
		// cache folder. The PNG bytes are written there before ShareImage receives the path.
		var path = Application.temporaryCachePath + "/" + Utility.CurrentUtcTime() + ".png";
		System.IO.File.WriteAllBytes(path, tex.EncodeToPNG());

		ShareManager.Instance.ShareImage(path, string.Empty, string.Empty, Localization.Format("Share_Result", AccountManager.Instance.LastPlayedDataInfo.score));
	}
}
