/*
 * Shows the score from the last played game, with an OK button, a screenshot share button and a
 * video share button. Awake routes all three buttons to one click handler, which dispatches by
 * comparing the clicked object. OnIn fills the score each time the popup opens, and enables video
 * sharing only when a recorded video exists. Screenshot sharing runs as a coroutine: it hides the
 * buttons and the coin/gem display and shows a logo, waits a frame, captures, waits another frame,
 * then restores the screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelPopupNewRecord : UIPopupPanel
{
    [SerializeField]
    private UILabel labelScore;

    [SerializeField]
    private GameObject btnOk;

    [SerializeField]
    private GameObject btnVideoShare;

    [SerializeField]
    private GameObject btnShare;

    public Action eventVideoShare;

    public Action eventNext;

    private void Awake()
    {
        UIEventListener.Get(btnOk).onClick = OnClickFunction;
        UIEventListener.Get(btnShare).onClick = OnClickFunction;
        UIEventListener.Get(btnVideoShare).onClick = OnClickFunction;
    }
    
    protected override void OnIn(bool isFirstCall = false)
    {
        labelScore.text = MonoSingletonNoCreate<AccountManager>.Instance.LastPlayedDataInfo.score.ToString();

        // GetComponents returns every UIButton on the object, so each one is toggled.
        UIButton[] videoShareButtons = btnVideoShare.GetComponents<UIButton>();
        foreach (UIButton shareButton in videoShareButtons)
        {
            shareButton.isEnabled = MonoSingletonNoCreate<VideoShareManager>.Instance.IsRecoredVideo;
        }
    }

    #region ClickFunction
    private void OnClickFunction(GameObject go)
    {
        if (go == btnOk)
        {
            // The listener is notified before Out() closes the popup.
            Utility.SafeInvoke(eventNext);
            Out();
        }
        else if (go == btnShare)
        {
            StartCoroutine(Share());
        }
        else if (go == btnVideoShare)
        {
            Utility.SafeInvoke(eventVideoShare);
        }
    }
    #endregion

    #region Sharing

    private IEnumerator Share()
    {
        // If a share is already running, the coroutine stops here and leaves the buttons as they
        // are.
        if (MonoSingletonNoCreate<ShareManager>.Instance.IsSharing)
        {
            yield break;
        }

        btnShare.SetActive(false);
        btnOk.SetActive(false);
        btnVideoShare.SetActive(false);

        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(true);
        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(true);

        bool isLowSpec = Singleton<SettingManager>.Instance.IsLowSpec;
        if (isLowSpec)
        {
            // On low-spec devices masterTextureLimit 0 gives full-resolution textures for the
            // capture; it is set back to 1 afterwards.
            QualitySettings.masterTextureLimit = 0;
        }

        // Waiting one frame lets the hidden buttons and the logo render before the capture.
        yield return null;

        MonoSingletonNoCreate<ShareManager>.Instance.CaptureAndShare(Localization.Format("Share_NewRecord", MonoSingletonNoCreate<AccountManager>.Instance.WeeklyBestScore));

        yield return null;

        if (isLowSpec)
        {
            QualitySettings.masterTextureLimit = 1;
        }

        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(false);

        btnShare.SetActive(true);
        btnOk.SetActive(true);
        btnVideoShare.SetActive(true);

        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(false);
    }

    #endregion
}
