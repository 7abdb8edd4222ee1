/*
 * Runs a popup where the player spends coins or gems to draw a random ball and then watches the
 * reveal. A draw button checks the balance and opens a shop if it is short; otherwise it asks
 * AccountManager to draw, and the result comes back through the event subscribed in OnIn, which
 * drives the animation, grade label, particles, bonus-skill panel and delayed sounds. SetData must
 * run before the panel opens: an id of -1 selects the coin draw over all balls, and any other id
 * selects the gem draw for that collection. When the main animation ends, a pending completed-set
 * reward is opened and claimed.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PanelWinPrize : UIPopupPanel
{
    [SerializeField]
    Animator animDrawBall;

    [SerializeField]
    string drawBallAnimationName = string.Empty;

    [SerializeField]
    string drawBallStartAnimationName = string.Empty;

    [SerializeField]
    UITexture texNewBall;

    [SerializeField]
    UILabel labelNormalName;
    [SerializeField]
    UILabel labelRareName;
    [SerializeField]
    UILabel labelLegendName;

    [SerializeField]
    GameObject objGacha;

    [SerializeField]
    GameObject objDrawBallResult;

    [SerializeField]
    UISprite[] spriteGachaBalls;

    /// <summary>
    /// One entry is picked at random per draw and applied to every sprite in spriteGachaBalls, so
    /// this array needs at least one entry.
    /// </summary>
    [SerializeField]
    string[] spriteRandomGachaBallName;

    [SerializeField]
    PanelWinPrizeBonusSkill panelWinPrizeBonusSkill;

    [SerializeField]
    GameObject[] objAllDrawBall;

    [SerializeField]
    GameObject[] objCollectionDrawBall;

    [SerializeField]
    GameObject[] objBonusSkills;

    [SerializeField]
    GameObject[] objNewBalls;

    [SerializeField]
    GameObject[] objOldBalls;

    [SerializeField]
    ParticleSystem[] particleDrawBalls;

    [SerializeField]
    GameObject btnBack;
    [SerializeField]
    GameObject btnShare;
    [SerializeField]
    GameObject btnDrawBallCoin;
    [SerializeField]
    GameObject btnDrawBallGem;
    [SerializeField]
    UILabel labelDrawBallCoin;
    [SerializeField]
    GameObject[] objDrawBallCoinPossible;
    [SerializeField]
    UILabel labelDrawBallGem;
    [SerializeField]
    GameObject[] objDrawBallGemPossible;

    [SerializeField]
    Animator animSameChance;
    [SerializeField]
    string animSameChanceLoopName = string.Empty;
    [SerializeField]
    string animSameChanceOutName = string.Empty;

    [SerializeField]
    GameObject objCompleteSet;

    [SerializeField]
    GameObject btnStart;

    [SerializeField]
    GameObject objNoCapture;

    [SerializeField]
    AudioClip audioDrawBall;
    [SerializeField]
    AudioClip audioNewBall;
    /// <summary>
    /// Indexed by the ball grade enum cast to int, so it needs an entry for every grade value.
    /// </summary>
    [SerializeField]
    AudioClip[] audioBallGrade;
    [SerializeField]
    AudioClip audioOldBall;

    public Action eventBack;
    public Action eventStart;
   
    /// <summary>
    /// Ball from the latest draw, -1 before any draw; the start button selects it and
    /// OnMainAnimFinished reports its grade.
    /// </summary>
    int m_ballId = -1;
    /// <summary>
    /// False until the first reveal of this opening, which decides whether a draw goes straight to
    /// the reveal or plays the start animation first.
    /// </summary>
    bool m_isFirstDrawPlay = false;
    /// <summary>
    /// -1 means coin draw over all balls; any other value is the collection used for gem draws and
    /// the completed check.
    /// </summary>
    int m_collectionId = -1;
    /// <summary>
    /// Written by the collected-set event during a draw and consumed, then reset to -1, in
    /// OnMainAnimFinished.
    /// </summary>
    int m_collectedCollectionId = -1;

    /// <summary>
    /// Cleared in TryDrawBall before each draw, so only a skill reported for the current draw is
    /// shown by PlayDrawBall.
    /// </summary>
    AccountManager.PlayedBallCollectionBonusSkill m_lastBonusSkill;

    void Awake()
    {       
        // All five buttons share one handler, which tells them apart by comparing the clicked
        // object.
        UIEventListener.Get(btnBack).onClick = OnClickFunction;

        UIEventListener.Get(btnShare).onClick = OnClickFunction;
        UIEventListener.Get(btnDrawBallCoin).onClick = OnClickFunction;
        UIEventListener.Get(btnDrawBallGem).onClick = OnClickFunction;
        UIEventListener.Get(btnStart).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        // Each subscription here is removed in OnOut; without that the handlers would stay
        // attached to the singleton after the panel closes.
        MonoSingletonNoCreate<AccountManager>.Instance.eventDrawBall += OnDrawBall;
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangePlayedBallCollectionBonusSkill += OnChangePlayedBallCollectionBonusSkill;

        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeCoin += OnChangeCoin;
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem += OnChangeGem;
        MonoSingletonNoCreate<AccountManager>.Instance.eventCollectedSet += OnCollectedSet;

        objGacha.SetActive(true);
        objDrawBallResult.SetActive(false);
        objCompleteSet.SetActive(false);

        // Share and start stay hidden until a ball has been drawn; WaitAndBtnUpdate shows them
        // later.
        UpdateButtons(true);
        // Reset so the first draw of this opening skips the start animation.
        m_isFirstDrawPlay = false;
        m_collectedCollectionId = -1;

        UpdateDrawPossible();

        if (m_collectionId == -1)
        {
            btnDrawBallCoin.SetActive(true);
            btnDrawBallGem.SetActive(false);
            labelDrawBallCoin.text = CommonDefine.COIN_WIN_A_PRIZE.ToString();

            foreach (var item in objCollectionDrawBall)
            {
                item.SetActive(false);
            }

            foreach (var item in objAllDrawBall)
            {
                item.SetActive(true);
            }

            animSameChance.gameObject.SetActive(false);
        }
        else
        {
            // Gem mode re-enables the gem button, because OnMainAnimFinished disables it once the
            // collection set is complete.
            btnDrawBallCoin.SetActive(false);
            btnDrawBallGem.SetActive(true);
            btnDrawBallGem.GetComponent<UIButton>().isEnabled = true;
            labelDrawBallGem.text = CommonDefine.GEM_GACHA.ToString();

            foreach (var item in objCollectionDrawBall)
            {
                item.SetActive(true);
            }

            foreach (var item in objAllDrawBall)
            {
                item.SetActive(false);
            }

            animSameChance.gameObject.SetActive(true);
            // The loop runs until the first draw plays the out animation in PlayDrawBall.
            ActiveAnimation.Play(animSameChance, animSameChanceLoopName, AnimationOrTween.Direction.Forward);
        }

        // Stops particles left playing from a previous reveal.
        foreach (var item in particleDrawBalls)
        {
            item.Stop();
        }
    }

    protected override void OnOut()
    {
        MonoSingletonNoCreate<AccountManager>.Instance.eventDrawBall -= OnDrawBall;
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangePlayedBallCollectionBonusSkill -= OnChangePlayedBallCollectionBonusSkill;

        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeCoin -= OnChangeCoin;
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem -= OnChangeGem;
        MonoSingletonNoCreate<AccountManager>.Instance.eventCollectedSet -= OnCollectedSet;
    }

    public void SetData(int collectionId)
    {
        m_collectionId = collectionId;
    }

    /// <summary>
    /// The first draw plays the same-chance out animation and reveals at once; later draws cancel
    /// pending timers and wait for the start animation before revealing.
    /// </summary>
    private void PlayDrawBall(bool isFirst, int ballId, bool isNewBall)
    {
        if (isFirst)
        {
            ActiveAnimation.Play(animSameChance, animSameChanceOutName, AnimationOrTween.Direction.Forward);
            PlayDrawBall(ballId, isNewBall);
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(StartAnimAndPlay(ballId, isNewBall));
        }

        MonoSingletonNoCreate<PopupUI>.Instance.PlayTouchDefence();
    }

    /// <summary>
    /// Kept so OnMainAnimFinished can clear the finish callback it set.
    /// </summary>
    ActiveAnimation m_activeAnimation;

    private void PlayDrawBall(int ballId, bool isNewBall)
    {
        // Cancels timers from an earlier reveal so its button update and sounds cannot fire during
        // this one.
        StopAllCoroutines();
        m_ballId = ballId;
        var ball = CommonDefine.GetBall(ballId);
        texNewBall.mainTexture = ResourceManager.LoadBallIcon(ball.assetId);

        // Only the label for the ball's grade is shown; a grade outside these three leaves the
        // labels as they were.
        switch (ball.ballGradeType)
        {
            case CommonDefine.BALLGRADETYPE.NORMAL:
                labelNormalName.gameObject.SetActive(true);
                labelRareName.gameObject.SetActive(false);
                labelLegendName.gameObject.SetActive(false);
                labelNormalName.text = Localization.Get(ball.name);
                break;
            case CommonDefine.BALLGRADETYPE.RARE:
                labelNormalName.gameObject.SetActive(false);
                labelRareName.gameObject.SetActive(true);
                labelLegendName.gameObject.SetActive(false);
                labelRareName.text = Localization.Get(ball.name);
                break;
            case CommonDefine.BALLGRADETYPE.LEGEND:
                labelNormalName.gameObject.SetActive(false);
                labelRareName.gameObject.SetActive(false);
                labelLegendName.gameObject.SetActive(true);
                labelLegendName.text = Localization.Get(ball.name);
                break;
        }

        Utility.SetActive(objNewBalls, isNewBall);
        Utility.SetActive(objOldBalls, !isNewBall);

        ParticlePlayer.PlayUnscaleTime(particleDrawBalls);

        if (m_lastBonusSkill != null)
        {
            panelWinPrizeBonusSkill.Play(m_lastBonusSkill);
            Utility.SetActive(objBonusSkills, true);
        }
        else
        {
            panelWinPrizeBonusSkill.Stop();
            Utility.SetActive(objBonusSkills, false);
        }

        // The integer Range excludes its maximum, so with three names the index is 0, 1 or 2.
        int random = UnityEngine.Random.Range(0, spriteRandomGachaBallName.Length);
        foreach (var gachaBall in spriteGachaBalls)
        {
            gachaBall.spriteName = spriteRandomGachaBallName[random];
        }

        // Real-time waits keep the delays independent of time scale: buttons appear after 1.5
        // seconds and the new or old ball sound plays after 5.58 seconds.
        StartCoroutine(WaitAndBtnUpdate(1.5f));
        StartCoroutine(WaitAndNewOldBallAudio(ball.ballGradeType, 5.58f, isNewBall));

        // From here on, draws in this opening take the start-animation path.
        m_isFirstDrawPlay = true;

        // The callback is found by name on this GameObject when the animation ends.
        m_activeAnimation = ActiveAnimation.Play(animDrawBall, drawBallAnimationName, AnimationOrTween.Direction.Forward);
        m_activeAnimation.eventReceiver = this.gameObject;
        m_activeAnimation.callWhenFinished = "OnMainAnimFinished";

        MonoSingletonNoCreate<PopupUI>.Instance.PlayTouchDefence();

        MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioDrawBall);
    }

    private void UpdateButtons(bool isFirst)
    {
        // True hides share and start; false shows both.
        btnShare.SetActive(isFirst ? false : true);

        btnStart.SetActive(isFirst ? false : true);
    }

    private void UpdateDrawPossible()
    {
        if (m_collectionId == -1)
        {
            // Coin mode only checks the coin balance against the draw cost.
            Utility.SetActive(objDrawBallCoinPossible, MonoSingletonNoCreate<AccountManager>.Instance.Coin >= CommonDefine.COIN_WIN_A_PRIZE);
        }
        else
        {
            // Gem mode shows the indicators only while the collection is incomplete and the gem
            // balance covers the draw cost.
            Utility.SetActive(objDrawBallGemPossible, MonoSingletonNoCreate<AccountManager>.Instance.IsCollected(m_collectionId) == false && MonoSingletonNoCreate<AccountManager>.Instance.Gem >= CommonDefine.GEM_GACHA);
        }
    }

    /// <summary>
    /// On a shortfall it opens the matching shop and does not draw; otherwise the result arrives
    /// later through OnDrawBall.
    /// </summary>
    private void TryDrawBall(bool isGem)
    {
        if (isGem && MonoSingletonNoCreate<AccountManager>.Instance.Gem < CommonDefine.GEM_GACHA)
        {
            MonoSingletonNoCreate<ShopManager>.Instance.ShowGemShop();
            return;
        }

        if (isGem == false && MonoSingletonNoCreate<AccountManager>.Instance.Coin < CommonDefine.COIN_WIN_A_PRIZE)
        {
            MonoSingletonNoCreate<ShopManager>.Instance.ShowCoinShop();
            return;
        }

        m_lastBonusSkill = null;
        MonoSingletonNoCreate<AccountManager>.Instance.DrawBall(m_collectionId);
    }

    private void OnDrawBall(int ballId, bool isNewBall)
    {
        // Passes true as isFirst for the first draw of the opening.
        PlayDrawBall(!m_isFirstDrawPlay, ballId, isNewBall);
    }

    private void OnChangePlayedBallCollectionBonusSkill(AccountManager.PlayedBallCollectionBonusSkill bonusSkill)
    {
        m_lastBonusSkill = bonusSkill;
    }

    private void OnChangeCoin(bool isFromSet)
    {
        // The isFromSet flag is ignored; any balance change refreshes the indicators.
        UpdateDrawPossible();
    }

    private void OnChangeGem(bool isFromSet)
    {
        UpdateDrawPossible();
    }

    private void OnCollectedSet(int collectedCollectionId)
    {
        // Deferred so the set popup opens after the reveal animation rather than during it.
        m_collectedCollectionId = collectedCollectionId;
    }

    /// <summary>
    /// Reached by name through callWhenFinished; the callback is cleared first so this animation
    /// does not call it again.
    /// </summary>
    private void OnMainAnimFinished()
    {
        MonoSingletonNoCreate<PopupUI>.Instance.StopTouchDefence();
        m_activeAnimation.eventReceiver = null;
        m_activeAnimation.callWhenFinished = string.Empty;

        if (m_collectedCollectionId != -1)
        {
            MonoSingletonNoCreate<CommonUI>.Instance.OpenCollectionSet(m_collectedCollectionId);
            MonoSingletonNoCreate<AccountManager>.Instance.CollectedSetReward();
            m_collectedCollectionId = -1;

            // In gem mode a completed collection blocks further gem draws and shows the complete
            // marker.
            if (m_collectionId != -1)
            {
                btnDrawBallGem.GetComponent<UIButton>().isEnabled = false;
                objCompleteSet.SetActive(true);
            }
        }

        var ball = CommonDefine.GetBall(m_ballId);

        // Guards the case where no ball was drawn and the lookup with m_ballId finds nothing.
        if (ball != null)
        {
            MonoSingletonNoCreate<GameCenterManager>.Instance.CollectBall(ball.ballGradeType);
        }

        MonoSingletonNoCreate<PopupUI>.Instance.StopTouchDefence();
    }

    private void OnClickFunction(GameObject go)
    {
        if (btnBack == go)
        {
            Utility.SafeInvoke(eventBack);
        }
        else if (btnShare == go)
        {
            StartCoroutine(Share());
        }
        else if (btnDrawBallCoin == go)
        {
            TryDrawBall(false);
        }
        else if (btnDrawBallGem == go)
        {
            TryDrawBall(true);
        }
        else if (btnStart == go)
        {
            // Selects the most recently drawn ball before raising the start event.
            MonoSingletonNoCreate<AccountManager>.Instance.SelectBall(m_ballId);
            Utility.SafeInvoke(eventStart);
        }
    }

    /// <summary>
    /// Polls once per frame until the start animation stops, then runs the reveal.
    /// </summary>
    private IEnumerator StartAnimAndPlay(int ballId, bool isNewBall)
    {
        var aa = ActiveAnimation.Play(animDrawBall, drawBallStartAnimationName, AnimationOrTween.Direction.Forward);

        while (true)
        {
            if (aa.isPlaying == false)
            {
                break;
            }

            yield return null;
        }

        PlayDrawBall(ballId, isNewBall);
    }

    private IEnumerator WaitAndBtnUpdate(float waitTime)
    {
        yield return new WaitForSecondsRealtime(waitTime);
        UpdateButtons(false);
    }

    private IEnumerator WaitAndNewOldBallAudio(CommonDefine.BALLGRADETYPE gradeType, float waitTime, bool isNewBall)
    {
        yield return new WaitForSecondsRealtime(waitTime);

        if (isNewBall)
        {
            MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioNewBall);
            // Grade sound chosen by the grade enum value used as an index.
            MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioBallGrade[((int)gradeType)]);
        }
        else
        {
            MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioOldBall);
        }
    }

    private IEnumerator Share()
    {
        // Returns at once while a share is already running, so captures do not overlap.
        if (MonoSingletonNoCreate<ShareManager>.Instance.IsSharing)
        {
            yield break;
        }

        // These three may be hidden for a reason, so their state is saved; share, back and start
        // are turned back on unconditionally at the end.
        var isDrawBallCoin = btnDrawBallCoin.activeSelf;
        var isDrawBallGem = btnDrawBallGem.activeSelf;
        var isNoCapture = objNoCapture.activeSelf;
        btnShare.SetActive(false);
        btnBack.SetActive(false);
        btnDrawBallCoin.SetActive(false);
        btnDrawBallGem.SetActive(false);
        btnStart.SetActive(false);
        objNoCapture.SetActive(false);

        var isOldBall = false;
        if (objOldBalls.Length > 0)
        {
            // The old-ball state is read from the first element and restored to every element.
            isOldBall = objOldBalls[0].activeSelf;
        }

        Utility.SetActive(objOldBalls, false);

        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(true);
        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(true);
        var isLowSpec = Singleton<SettingManager>.Instance.IsLowSpec;

        if (isLowSpec)
        {
            // Low-spec mode drops to reduced textures; the limit is set to 0 for full resolution
            // during capture and back to 1 afterwards.
            QualitySettings.masterTextureLimit = 0;
        }

        // Waiting a frame lets the hidden UI and logo render before the capture.
        yield return null;
        MonoSingletonNoCreate<ShareManager>.Instance.CaptureAndShare(Localization.Format("Share_WinPrize"));
        yield return null;

        if (isLowSpec)
        {
            QualitySettings.masterTextureLimit = 1;
        }

        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(false);
        btnShare.SetActive(true);
        btnBack.SetActive(true);
        btnDrawBallCoin.SetActive(isDrawBallCoin);
        btnDrawBallGem.SetActive(isDrawBallGem);
        btnStart.SetActive(true);
        objNoCapture.SetActive(isNoCapture);
        Utility.SetActive(objOldBalls, isOldBall);

        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(false);
    }
}
