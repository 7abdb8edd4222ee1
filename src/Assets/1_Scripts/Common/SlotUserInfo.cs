/*
 * Fills one leaderboard row for score ranking, taking score and rank from either the weekly or the
 * all-time fields. A null user shows placeholders. When the photo is not loaded yet, the row waits
 * for the matching picture-loaded event, subscribing at most once per Play and unsubscribing when
 * the picture arrives or in Stop.
 */
using UnityEngine;

public class SlotUserInfo : MonoBehaviourObject
{
    [SerializeField]
    UITexture texPhoto;

    [SerializeField]
    UILabel labelRankNum;
    [SerializeField]
    GameObject[] goHighRankMedals;

    [SerializeField]
    UILabel labelName;

    [SerializeField]
    UILabel labelScoreNum;

    GameUserInfo m_gameUserInfo;

    public void Play(GameUserInfo gameUserInfo, bool isWeekly)
    {
        SetActive(true);

        if (gameUserInfo == null)
        {
            texPhoto.mainTexture = null;
            labelRankNum.text = "-";
            labelScoreNum.text = "0";
            labelName.text = Localization.Get("RankError");
            UpdateRankMedal(0);
        }
        else
        {
            var score = isWeekly ? gameUserInfo.weeklyScore : gameUserInfo.allTimeScore;
            var rank = isWeekly ? gameUserInfo.weeklyRank : gameUserInfo.allTimeRank;

            // A zero score counts as unranked: rank 9999, shown as "-", with no medal.
            if (score == 0)
            {
                rank = 9999;
            }

            texPhoto.mainTexture = MonoSingletonNoCreate<PlatformManager>.Instance.GetUserPicture(gameUserInfo.id);
            labelRankNum.text = score == 0 ? "-" : rank.ToString();
            labelScoreNum.text = Localization.Format("Number", score);
            UpdateRankMedal(rank);
            labelName.text = gameUserInfo.name;

            if (texPhoto.mainTexture == null)
            {
                // Removing before adding keeps a single subscription when Play is called again
                // before the picture arrives.
                MonoSingletonNoCreate<PlatformManager>.Instance.eventPictureLoadComplete -= OnPictureLoadComplete;
                MonoSingletonNoCreate<PlatformManager>.Instance.eventPictureLoadComplete += OnPictureLoadComplete;
            }
        }

        m_gameUserInfo = gameUserInfo;
    }

    public void Stop()
    {
        texPhoto.mainTexture = null;
        MonoSingletonNoCreate<PlatformManager>.Instance.eventPictureLoadComplete -= OnPictureLoadComplete;
        SetActive(false);
    }

    private void UpdateRankMedal(int rank)
    {
        var medalCount = goHighRankMedals.Length;

        for (int i = 0; i < medalCount; i++)
        {
            // Medal i is shown for rank i + 1, so rank 1 lights the first medal, and ranks 0 or
            // 9999 light none.
            goHighRankMedals[i].SetActive((i + 1) == rank);
        }
    }

    private void OnPictureLoadComplete(string id, Texture2D tex)
    {
        // Only the picture for the user shown now is applied.
        if (m_gameUserInfo != null && id == m_gameUserInfo.id)
        {
            texPhoto.mainTexture = tex;
            MonoSingletonNoCreate<PlatformManager>.Instance.eventPictureLoadComplete -= OnPictureLoadComplete;
        }
    }
}
