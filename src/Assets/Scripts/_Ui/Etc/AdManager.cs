/*
 * Shows a rewarded video ad from AdColony if it has one ready, and otherwise from Unity Ads. It
 * reports to the caller whether the video was watched. The caller's callback is kept in one shared
 * field until either network's completion handler calls it and clears it. So only one show can be
 * pending at a time.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoSingletonNoCreate<AdManager>
{
    #region Adcolony
    const string adcolony_appid  = "YOUR_ADCOLONY_APP_ID";
    const string adcolony_zoneid = "YOUR_ADCOLONY_ZONE_ID";
    #endregion

    /// <summary>
    /// True if either network can show a video now; Unity Ads also has to be supported on the
    /// platform.
    /// </summary>
    public bool IsVideoAdsReady 
    { 
        get 
        {
            return (AdColony.IsVideoAvailable (adcolony_zoneid) || (Advertisement.isSupported && Advertisement.IsReady()));
        }
    }

    Action<bool> m_eventResult = null;

    protected override void OnAwake()
    {
        Advertisement.debugLevel = Advertisement.DebugLevel.None;
        // The handler is subscribed before Configure, so no AdColony finish event goes unhandled.
        AdColony.OnVideoFinished += OnAdColonyVideoFinished;
        AdColony.Configure(Application.version, adcolony_appid, new string[] {adcolony_zoneid});
    }

    #region Video Ad
    public void ShowVideoAd(Action<bool> eventResult)
    {
        // When nothing is ready, the callback gets false at once and is never stored.
        if (IsVideoAdsReady == false)
        {
            Utility.SafeInvoke (eventResult, false);
            return;
        }
        
        // A second call made before the first video finishes overwrites this, so the first caller
        // gets no result.
        m_eventResult = eventResult;

        if (AdColony.IsVideoAvailable (adcolony_zoneid) == true)
        {
            AdColony.ShowVideoAd (adcolony_zoneid);
        }
        else
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = OnVideoResult;
            // A null placement asks Unity Ads for its default placement.
            Advertisement.Show(null, options);
        }
    }

    void OnVideoResult(ShowResult result)
    {
        // Only Finished counts as watched, so Skipped and Failed both report false.
        Utility.SafeInvoke (m_eventResult, result == ShowResult.Finished);
        m_eventResult = null;
    }

    void OnAdColonyVideoFinished(bool isShown)
    {
        Utility.SafeInvoke (m_eventResult, isShown);
        m_eventResult = null;
    }
    #endregion
}
