/*
 * A weekly ranking reward popup. SetData fills in the rank, the coin, gem and boost rewards, and
 * the coins per friend. The share button captures the screen with the buttons and the coin and gem
 * display hidden, then restores them, and the close button takes the panel out.
 */
using System.Collections;
using UnityEngine;

public class PanelWeeklyReward : UIPopupPanel
{
    [SerializeField]
    private UILabel[] labelRankNums;

    [SerializeField]
    private GameObject[] objHighRank;

    [SerializeField]
    private GameObject[] objLowRank;

    [SerializeField]
    private GameObject[] objGemBoostReward;

    [SerializeField]
    private GameObject[] objGemBoostNoReward;

    [SerializeField]
    private UILabel labelRewardCoin;

    [SerializeField]
    private UILabel labelRewardCoinPerFriend;

    [SerializeField]
    private UILabel labelFriendCount;

    [SerializeField]
    private UILabel labelRewardGem;

    [SerializeField]
    private UILabel labelRewardBoost;

    [SerializeField]
    private GameObject btnShare;

    [SerializeField]
    private GameObject btnClose;

    /// <summary>
    /// The rank is kept for the share message.
    /// </summary>
    private int m_rank;

    private void Awake()
    {
        UIEventListener.Get(btnShare).onClick = OnClickFunction;
        UIEventListener.Get(btnClose).onClick = OnClickFunction;
    }

    public void SetData(int rank, int coin, int gem, int boost, int friendCount)
    {
        m_rank = rank;

        // There is one rank label per position, and the last label takes every higher rank. With 3
        // labels, rank 1 shows the first label and rank 5 shows the third with the text "5".
        int rankIdx = Mathf.Min(rank, labelRankNums.Length) - 1;
        for (int i = 0, length = labelRankNums.Length; i < length; ++i)
        {
            labelRankNums[i].gameObject.SetActive(i == rankIdx);
        }
        labelRankNums[rankIdx].text = rank.ToString();

        // Ranks 1 to 3 use the high-rank objects, and all other ranks use the low-rank ones.
        Utility.SetActive(objHighRank, rank <= 3);
        Utility.SetActive(objLowRank, rank > 3);

        // The reward group appears when there is any gem or boost reward, and the no-reward group
        // appears when both are zero.
        Utility.SetActive(objGemBoostReward, gem > 0 || boost > 0);
        Utility.SetActive(objGemBoostNoReward, gem == 0 && boost == 0);

        labelRewardCoin.text = coin.ToString();
        // Integer division: 1000 coins with 3 friends shows 333.
        labelRewardCoinPerFriend.text = (coin / friendCount).ToString();
        labelFriendCount.text = Localization.Format("PanelWeeklyReward_Friend", friendCount);
        labelRewardGem.text = gem.ToString();
        labelRewardBoost.text = Localization.Format("xNum", boost);
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnShare)
        {
            StartCoroutine(Share());
        }
        else if (go == btnClose)
        {
            Out();
        }
    }

    private IEnumerator Share()
    {
        // A second share request while one is running is ignored.
        if (MonoSingletonNoCreate<ShareManager>.Instance.IsSharing)
            yield break;

        btnShare.SetActive(false);
        btnClose.SetActive(false);
        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(true);
        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(true);
        // On low-spec settings, the capture uses full texture resolution, and masterTextureLimit
        // is set back to 1 afterwards.
        bool isLowSpec = Singleton<SettingManager>.Instance.IsLowSpec;

        if (isLowSpec)
        {
            QualitySettings.masterTextureLimit = 0;
        }

        // Waiting one frame lets the hidden buttons and the shown logo take effect before the
        // capture.
        yield return null;

        MonoSingletonNoCreate<ShareManager>.Instance.CaptureAndShare(Localization.Format("Share_WeeklyReward", m_rank));

        yield return null;

        if (isLowSpec)
        {
            QualitySettings.masterTextureLimit = 1;
        }

        MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(false);
        btnShare.SetActive(true);
        btnClose.SetActive(true);
        MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(false);
    }
}
