/*
 * Sends screen views, button clicks, shop and collection actions, and per-game statistics to
 * Google Analytics. OnEnable stamps the app version and starts a coroutine. After a short wait,
 * that coroutine starts the session and subscribes to the game's play, end and panel-focus events.
 * OnDisable removes those subscriptions and stops the session. Focus events record the current
 * panel, which then names the category for each button click. The play and end handlers log many
 * events and then dispatch them at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class AnalyticsManager : MonoSingletonNoCreate<AnalyticsManager>
{
    /// <summary>
    /// Set in the Inspector; every method dereferences it without a check.
    /// </summary>
    [SerializeField]
    GoogleAnalyticsV3 googleAnalytics;
    
    /// <summary>
    /// Set by OnFocusPanel and null until the first focus event arrives.
    /// </summary>
    UIPopupPanel m_currentPanel = null;
    
    #region unity event

    void OnEnable()
    {
        googleAnalytics.bundleVersion = Application.version;
        StartCoroutine(WaitAndInit());
    }
    
    void OnDisable()
    {
        // Removing a handler that was never added is harmless in C#, so this is fine even if the
        // coroutine never subscribed.
        if (PhaseGame.Instance != null)
        {
            PhaseGame.Instance.eventPlayGame    -= OnPlayGame;
            PhaseGame.Instance.eventEndGame     -= OnEndGame;
        }
        UIPopupPanelManager.eventFocusPanel -= OnFocusPanel;
        googleAnalytics.StopSession();
    }
    #endregion

    string CategoryName
    {
        get
        {
            if (m_currentPanel == null) 
                return string.Empty;
            return m_currentPanel.name;
        }
    }

    /// <summary>
    /// Category is the focused panel and action is the button's own panel. For example, button
    /// "BtnOk" inside "PanelShop", while "PanelShop" has focus, logs ("PanelShop", "PanelShop",
    /// "BtnOk", 1).
    /// </summary>
    public void ClickButton(UIPopupPanel uiPopupPanel, string btnName)
    {
        googleAnalytics.LogEvent (CategoryName, uiPopupPanel.name, btnName, 1);
    }

    public void FacebookLogin()
    {
        googleAnalytics.LogEvent("FacebookLogin", "FacebookLogin", string.Empty, 1);
    }

    public void CollectionSelectBall(int ballId)
    {
        // The ball id goes in the numeric value slot here, while AddBall sends it as the label.
        googleAnalytics.LogEvent("PanelCollection", "SelectBall", string.Empty, ballId);
    }

    public void PlayedBonusSkill(CommonDefine.BALLCOLLECTIONSKILLTYPE type)
    {
        googleAnalytics.LogEvent("BonusSkill", "PlayedSkill", type.ToString(), 1);
    }

    public void PowerUp()
    {
        googleAnalytics.LogEvent("PanelPowerUp", "PowerUp", string.Empty, 1);
    }

    public void AddBall(int ballId)
    {
        googleAnalytics.LogEvent("AddBall", "AddBall", ballId.ToString(), 1);
    }

    public void Collected(int collectionId)
    {
        googleAnalytics.LogEvent("Collected", "Collected", collectionId.ToString(), 1);
    }

    public void DrawBall(bool isGem)
    {
        googleAnalytics.LogEvent("PanelWinPrize", "DrawBall", isGem ? "Gem" : "Coin", 1);
    }

    /// <summary>
    /// The scroll count is sent as the event value rather than as a repeat count.
    /// </summary>
    public void MainmenuScroll(int count)
    {
        googleAnalytics.LogEvent("PanelMainmenu", "Scroll", string.Empty, count);
    }

    public void BuyGem(int id)
    {
        googleAnalytics.LogEvent("Shop", "Gem", id.ToString(), 1);
    }

    public void BuyCoin(int id)
    {
        googleAnalytics.LogEvent("Shop", "Coin", id.ToString(), 1);
    }

    public void BuyBoost(int id)
    {
        googleAnalytics.LogEvent("Shop", "Boost", id.ToString(), 1);
    }

    public void BuyBall(int id)
    {
        googleAnalytics.LogEvent("Shop", "Ball", id.ToString(), 1);
    }

    public void ShowResultCoinMenu()
    {
        googleAnalytics.LogEvent("PanelResult", "CoinMenu", string.Empty, 1);
    }

    public void ShowResultSaleMenu()
    {
        googleAnalytics.LogEvent("PanelResult", "SaleMenu", string.Empty, 1);
    }

    void OnPlayGame()
    {
        // Logs the chosen ball and upgrade level as the game starts.
        googleAnalytics.LogEvent ("PlayGame", "BallId" , AccountManager.Instance.CurrentBallId.ToString(), 1);
        
        googleAnalytics.LogEvent ("PlayGame", "UpgradeLevel" , string.Empty, AccountManager.Instance.BallUpgradeLevel);
        
        googleAnalytics.LogEvent ("PlayGame", "UpgradeLevel" , string.Empty, AccountManager.Instance.BallUpgradeLevel);
        // The value slot takes integers, so deltas are scaled by 100 and truncated; 0.125 becomes
        // 12.
        googleAnalytics.LogEvent ("PlayGame", "PerfectDelta" , string.Empty, (int) (JudgmentLineObject.Instance.PerfectDelta * 100.0f));
        googleAnalytics.LogEvent ("PlayGame", "NormalDelta" , string.Empty, (int) (JudgmentLineObject.Instance.NormalDelta * 100.0f));

        googleAnalytics.LogEvent ("PlayGame", "BonusSkillCount" , string.Empty, AccountManager.Instance.PlayedBallCollectionBonusSkillList.Count);

        // Sends the hits queued above right away instead of leaving them in the queue.
        googleAnalytics.DispatchHits();
    }

    void OnEndGame()
    {
        googleAnalytics.LogEvent ("EndGame", "JudgmentNormalCount" , string.Empty, PhaseGame.Instance.JudgmentNormalCount);
        googleAnalytics.LogEvent ("EndGame", "JudgmentPerfectCount" , string.Empty, PhaseGame.Instance.JudgmentPerfectCount);
        googleAnalytics.LogEvent ("EndGame", "JudgmentMissCount" , string.Empty, PhaseGame.Instance.JudgmentMissCount);
        googleAnalytics.LogEvent ("EndGame", "MaxBallCount" , string.Empty, PhaseGame.Instance.MaxBallCount);
        // The value is the gap between the two timestamps, truncated toward zero; 12.0 − 4.7 = 7.3
        // is logged as 7.
        googleAnalytics.LogEvent ("EndGame", "FirstPerfectTime" , string.Empty, (int)(PhaseGame.Instance.FirstPerfectEndTime - PhaseGame.Instance.FirstPerfectTime));
        googleAnalytics.LogEvent ("EndGame", "PauseCount" , string.Empty, PhaseGame.Instance.PauseCount);
        googleAnalytics.LogEvent ("EndGame", "ShopOpenCount" , string.Empty, PhaseGame.Instance.ShopOpenCount);
        googleAnalytics.LogEvent ("EndGame", "DragBallCount" , string.Empty, PhaseGame.Instance.DragBallCount);
        googleAnalytics.LogEvent ("EndGame", "Score" , string.Empty, AccountManager.Instance.LastPlayedDataInfo.score);
        googleAnalytics.LogEvent ("EndGame", "Coin" , string.Empty, AccountManager.Instance.LastGameCoin);

        // Walks each ITEMTYPE from FIREBALL up to the COUNT sentinel, using the enum name as the
        // label. This relies on the enum's declaration order, and each type produces two events.
        for (CommonDefine.ITEMTYPE type = CommonDefine.ITEMTYPE.FIREBALL; type < CommonDefine.ITEMTYPE.COUNT; ++type)
        {
            googleAnalytics.LogEvent ("EndGame", "MadeItem" , type.ToString(), ItemObjectManager.Instance.GetItemMakeCount(type));
            googleAnalytics.LogEvent ("EndGame", "GotItem" , type.ToString(), ItemObjectManager.Instance.GetItemGetCount(type));
        }
        // The same walk over WALLEFFECTTYPE, from GLUE up to COUNT.
        for (CommonDefine.WALLEFFECTTYPE type = CommonDefine.WALLEFFECTTYPE.GLUE; type < CommonDefine.WALLEFFECTTYPE.COUNT; ++type)
        {
            googleAnalytics.LogEvent ("EndGame", "MadeWallEffect" , type.ToString(), WallEffectManager.Instance.GetWallEffectMakeCount(type));
            googleAnalytics.LogEvent ("EndGame", "PlayWallEffect" , type.ToString(), WallEffectManager.Instance.GetWallEffectPlayedCount(type));
        }
        
        googleAnalytics.DispatchHits();
    }

    void OnFocusPanel(UIPopupPanel uiPopupPanel)
    {
        googleAnalytics.LogScreen(uiPopupPanel.name);
        // Later ClickButton calls use this panel's name as their category.
        m_currentPanel = uiPopupPanel;
    }
    
    IEnumerator WaitAndInit()
    {   
        yield return new WaitForSeconds(0.1f);

        googleAnalytics.logLevel = GoogleAnalyticsV3.DebugMode.ERROR;
        // Logging level is set before the session starts.
        googleAnalytics.StartSession();

        // PhaseGame.Instance is used without a null check, so it has to exist when the wait ends.
        PhaseGame.Instance.eventPlayGame    += OnPlayGame;
        PhaseGame.Instance.eventEndGame     += OnEndGame;

        UIPopupPanelManager.eventFocusPanel += OnFocusPanel;
    }
}
