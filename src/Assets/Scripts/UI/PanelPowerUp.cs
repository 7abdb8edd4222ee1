/*
 * Ball power-up screen that shows the upgrade level, the coin cost and a row of slots marking
 * progress within the current level cycle. OnIn resets the particles, refreshes labels and
 * buttons, subscribes to the account manager's level and coin events (removed in OnOut), and draws
 * the current level without intro animations. A successful upgrade raises the level event, and
 * PlayPowerUp then runs the animation, particles, sound and touch blocking. It also schedules
 * delayed label and button refreshes in real time. The animation-finish callback stops the
 * coroutines and lifts the touch blocking. Share hides the controls for a screenshot and restores
 * them afterwards.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelPowerUp : UIPopupPanel
{
    /// <summary>
    /// One progress slot set up in the inspector: its object, its animator, the textures that
    /// receive the fill texture, and the names of its intro and looping animations.
    /// </summary>
    [Serializable]
    public class Center
    {
        public GameObject go;
        public Animator anim;
        public UITexture[] texs;
        public string animNameIn = string.Empty;
        public string animNameLoop = string.Empty;
    }

    [SerializeField]
    private Animator animPowerUp;
    [SerializeField]
    private string animPowerUpName = string.Empty;

    [SerializeField]
    private UILabel labelLevel;

    /// <summary>
    /// Shown in place of the slot row when an animated upgrade starts a new cycle.
    /// </summary>
    [SerializeField]
    private Center newCenterObject;

    /// <summary>
    /// Slots are lit in array order; their count sets the cycle length used by SetLevel.
    /// </summary>
    [SerializeField]
    private Center[] centerObjects;

    [SerializeField]
    private UITexture[] texTopBottom;

    [SerializeField]
    private UILabel labelPowerUpCoin;
    [SerializeField]
    private GameObject[] objMaxLevels;
    [SerializeField]
    private GameObject[] objNoMaxLevels;
    [SerializeField]
    private NguiCenterObject nguiCenterObject;

    [SerializeField]
    private Animator animDescription;
    [SerializeField]
    private string animDescriptionLoopName = string.Empty;
    [SerializeField]
    private string animDescriptionOutName = string.Empty;

    [SerializeField]
    private GameObject btnPowerUp;
    [SerializeField]
    private GameObject btnPowerUpLocked;
    [SerializeField]
    private GameObject btnBack;
    [SerializeField]
    private GameObject btnShare;
    [SerializeField]
    private GameObject btnNext;

    /// <summary>
    /// Shown only when the player has enough coins and the upgrade is allowed.
    /// </summary>
    [SerializeField]
    private GameObject[] objPowerUpPossible;

    [SerializeField]
    private ParticleSystem[] powerUpParticles;

    [SerializeField]
    private AudioClip audioPowerUp;

    public Action eventBack;

    public Action eventNext;

    /// <summary>
    /// Handle to the running power-up animation; its finish callback is OnAniFinish.
    /// </summary>
    private ActiveAnimation m_activeAnimation;

    private void Awake()
    {
        UIEventListener.Get(btnPowerUp).onClick = OnClickFunction;
        UIEventListener.Get(btnPowerUpLocked).onClick = OnClickFunction;
        UIEventListener.Get(btnBack).onClick = OnClickFunction;
        UIEventListener.Get(btnShare).onClick = OnClickFunction;
        UIEventListener.Get(btnNext).onClick = OnClickFunction;

    }

    protected override void OnIn(bool isFirstCall = false)
    {
        // Stopping and clearing removes particles left over from an earlier visit.
        foreach (ParticleSystem ps in powerUpParticles)
        {
            ps.Stop();
            ps.Clear();
        }

        UpdatePowerUpLabel();
        // isFirst hides Share and Next until an upgrade has played.
        UpdateButtons(isFirst: true);
        UpdatePowerUpPossible();
        UpdateCoinLabel();

        // These subscriptions must stay paired with the removals in OnOut; otherwise the handlers
        // would fire more than once.
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBallUpgradeLevel += OnChangeBallUpgradeLevel;
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeCoin += OnChangeCoin;
        animPowerUp.Stop();
        animDescription.gameObject.SetActive(true);
        ActiveAnimation.Play(animDescription, animDescriptionLoopName, AnimationOrTween.Direction.Forward);

        // isPlay false makes every lit slot loop, with no intro or new-cycle animation.
        StartCoroutine(SetLevel(MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel, isPlay: false));
    }

    protected override void OnOut()
    {
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBallUpgradeLevel -= OnChangeBallUpgradeLevel;
        MonoSingletonNoCreate<AccountManager>.Instance.eventChangeCoin -= OnChangeCoin;
    }

    private void UpdateCoinLabel()
    {
        labelPowerUpCoin.text = Localization.Format("Number", MonoSingletonNoCreate<AccountManager>.Instance.CoinPowerUp);
        // The label is resized to fit its new text before nguiCenterObject recenters the layout.
        labelPowerUpCoin.AssumeNaturalSize();

        // At max level the locked button is hidden and the power-up button is disabled. Below max,
        // exactly one of the two is usable, depending on IsBallUpgradePossible.
        bool isMaxLevel = MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel >= CommonDefine.BALL_POWER_MAX_LEVEL;
        bool isLocked = !MonoSingletonNoCreate<AccountManager>.Instance.IsBallUpgradePossible();

        btnPowerUpLocked.SetActive(isLocked && !isMaxLevel);
        btnPowerUp.GetComponent<UIButton>().isEnabled = !isLocked && !isMaxLevel;

        foreach (GameObject obj in objNoMaxLevels)
        {
            obj.SetActive(!isMaxLevel);
        }

        foreach (GameObject obj in objMaxLevels)
        {
            obj.SetActive(isMaxLevel);
        }

        nguiCenterObject.Center();
    }

    private void UpdatePowerUpLabel()
    {
        labelLevel.text = Localization.Format("Lv.Num", MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel);
    }

    private void UpdateButtons(bool isFirst)
    {
        btnShare.SetActive(!isFirst);
        btnNext.SetActive(!isFirst);
    }

    private void UpdatePowerUpPossible()
    {
        // Both checks must pass. For example, with 500 coins against a cost of 300, the indicators
        // still hide when the upgrade is not allowed.
        bool enoughCoin = MonoSingletonNoCreate<AccountManager>.Instance.Coin >= MonoSingletonNoCreate<AccountManager>.Instance.CoinPowerUp;
        bool possible = MonoSingletonNoCreate<AccountManager>.Instance.IsBallUpgradePossible();

        foreach (GameObject obj in objPowerUpPossible)
        {
            obj.SetActive(enoughCoin && possible);
        }
    }

    private void PlayPowerUp()
    {
        m_activeAnimation = ActiveAnimation.Play(animPowerUp, animPowerUpName, AnimationOrTween.Direction.Forward);
        // The ActiveAnimation finish callback is named by string, so renaming OnAniFinish breaks
        // the callback.
        m_activeAnimation.eventReceiver = _gameObject;
        m_activeAnimation.callWhenFinished = "OnAniFinish";

        // The description plays its out animation and is disabled once it finishes forward.
        ActiveAnimation.Play(animDescription, animDescriptionOutName, AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterForward);

        ParticlePlayer.PlayUnscaleTime(powerUpParticles);

        // Cancels delayed refreshes from an earlier upgrade so they do not overlap the new ones.
        StopAllCoroutines();
        // The level and coin labels change after 1.0 s and the buttons after 1.5 s.
        // WaitForSecondsRealtime ignores timeScale.
        StartCoroutine(WaitAndUpdatePowerUpLabel(waitTime: 1.0f));
        StartCoroutine(WaitAndUpdateButtons(waitTime: 1.5f));
        StartCoroutine(SetLevel(MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel, isPlay: true));

        MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioPowerUp);

        // Input stays blocked until OnAniFinish calls StopTouchDefence.
        MonoSingletonNoCreate<PopupUI>.Instance.PlayTouchDefence();
    }

    private void Back()
    {
        Utility.SafeInvoke(eventBack);
        Out();
    }

    private void Next()
    {
        Utility.SafeInvoke(eventNext);
    }

    #region ClickFunction

    private void TryPowerUp()
    {
        // When coins are short, the coin shop opens instead. Otherwise the panel only reacts to
        // TryBallUpgrade through the level-change event.
        if (MonoSingletonNoCreate<AccountManager>.Instance.Coin < MonoSingletonNoCreate<AccountManager>.Instance.CoinPowerUp)
        {
            MonoSingletonNoCreate<ShopManager>.Instance.ShowCoinShop();
            return;
        }

        MonoSingletonNoCreate<AccountManager>.Instance.TryBallUpgrade();
    }

    private void OpenRequiredBall()
    {
        PanelRequiredBall panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelRequiredBall>();
        UIPopupPanelManager.PlayPopup(panel);
    }

    private void OnChangeBallUpgradeLevel()
    {
        PlayPowerUp();
        UpdatePowerUpPossible();
    }

    /// <summary>
    /// isFromSet is ignored; every coin change refreshes the indicators.
    /// </summary>
    private void OnChangeCoin(bool isFromSet)
    {
        UpdatePowerUpPossible();
    }

    private void OnAniFinish()
    {
        // If the animation ends before 1.0 s or 1.5 s, this also cancels the pending label and
        // button refreshes.
        StopAllCoroutines();
        MonoSingletonNoCreate<PopupUI>.Instance.StopTouchDefence();
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnPowerUp)
        {
            TryPowerUp();
        }
        else if (go == btnPowerUpLocked)
        {
            OpenRequiredBall();
        }
        else if (go == btnBack)
        {
            Back();
        }
        else if (go == btnShare)
        {
            StartCoroutine(Share());
        }
        else if (go == btnNext)
        {
            Next();
        }
    }

    #endregion
    private IEnumerator WaitAndUpdatePowerUpLabel(float waitTime)
    {
        yield return new WaitForSecondsRealtime(waitTime);
        UpdatePowerUpLabel();
        UpdateCoinLabel();
    }

    private IEnumerator WaitAndUpdateButtons(float waitTime)
    {
        yield return new WaitForSecondsRealtime(waitTime);
        UpdateButtons(isFirst: false);
    }

    private IEnumerator SetLevel(int level, bool isPlay)
    {
        CommonDefine.BallPower power = CommonDefine.GetBallPower(level);

        int centerLength = centerObjects.Length;
        // Example with 5 slots: level 7 gives 7 % 5 = 2 lit slots. Level 10 gives 0, which is
        // treated as 5, so the row is full. Level 11 gives 1.
        int count = level % centerLength;
        if (count == 0)
        {
            count = centerLength;
        }

        // A new cycle is marked only during an animated upgrade that lands on the first slot.
        bool isNew = isPlay && count == 1;

        Texture2D textb = null;
        Texture2D texFill = null;
        // Loads the top/bottom and fill textures named by this level's power entry.
        ResourceManager.LoadJudgmentLine(power.tex, power.texFill, out textb, out texFill);

        if (isNew)
        {
            newCenterObject.go.SetActive(true);
            // isPlay is always true inside this branch, so the intro animation is the one played.
            ActiveAnimation.Play(newCenterObject.anim, isPlay ? newCenterObject.animNameIn : newCenterObject.animNameLoop, AnimationOrTween.Direction.Forward);

            // The old slots and textures stay visible for 1.12 s in real time while the new-cycle
            // animation plays.
            yield return new WaitForSecondsRealtime(1.12f);

            for (int i = 0; i < centerLength; ++i)
            {
                centerObjects[i].go.SetActive(false);
            }

            foreach (UITexture tex in newCenterObject.texs)
            {
                tex.mainTexture = texFill;
            }
            // Only this branch sets the top/bottom textures; the other branch leaves them as they
            // are.
            foreach (UITexture tex in texTopBottom)
            {
                tex.mainTexture = textb;
            }
        }
        else
        {
            newCenterObject.go.SetActive(false);
            
            for (int i = 0; i < centerLength; ++i)
            {
                if (i < count)
                {
                    centerObjects[i].go.SetActive(true);
                    foreach (UITexture tex in centerObjects[i].texs)
                    {
                        tex.mainTexture = texFill;
                    }
                   // Only the last lit slot plays its intro during an upgrade. For level 7 with 5
                   // slots, slots 0 and 1 are lit and slot 1 plays its intro.
                   ActiveAnimation.Play(centerObjects[i].anim, isPlay && ((i + 1) == count) ? centerObjects[i].animNameIn : centerObjects[i].animNameLoop, AnimationOrTween.Direction.Forward);
                }
                else
                {
                    centerObjects[i].go.SetActive(false);
                }
            }
        }
    }

    private IEnumerator Share()
    {
        if (MonoSingletonNoCreate<ShareManager>.Instance.IsSharing)
        {
            yield break;
        }

        // The previous visibility is recorded first, so the power-up buttons come back in the
        // state UpdateCoinLabel left them. Share, Next and Back are always shown again.
        bool isPowerUp = btnPowerUp.activeSelf;
        bool isPowerUpLocked = btnPowerUpLocked.activeSelf;

        btnShare.SetActive(false);
        btnNext.SetActive(false);
        btnBack.SetActive(false);
        btnPowerUp.SetActive(false);
        btnPowerUpLocked.SetActive(false);

        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(true);
        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(true);

        bool isLowSpec = Singleton<SettingManager>.Instance.IsLowSpec;
        if (isLowSpec)
        {
            // The capture uses full-resolution textures on low-spec devices, and
            // masterTextureLimit is set back to 1 after the extra frame.
            QualitySettings.masterTextureLimit = 0;
        }

        yield return null;

        MonoSingletonNoCreate<ShareManager>.Instance.CaptureAndShare(Localization.Format("Share_PowerUp", MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel));

        yield return null;

        if (isLowSpec)
        {
            QualitySettings.masterTextureLimit = 1;
        }

        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(false);

        btnShare.SetActive(true);
        btnNext.SetActive(true);
        btnBack.SetActive(true);
        btnPowerUp.SetActive(isPowerUp);
        btnPowerUpLocked.SetActive(isPowerUpLocked);

        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(false);
    }
}
