/*
 * Fills one leaderboard row for collection ranking: photo, rank with medal, name, set count and
 * ball counts per grade. A null user shows placeholders. When the photo is not loaded yet, the row
 * subscribes to the picture-loaded event and swaps in the texture when a matching id arrives,
 * unsubscribing then or in Stop.
 */
using UnityEngine;

public class SlotUserCollectionInfo : MonoBehaviourObject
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
    UILabel labelSetCount;

    [SerializeField]
    UILabel labelLegendBallCount;

    [SerializeField]
    UILabel labelRareBallCount;

    [SerializeField]
    UILabel labelNormalBallCount;

    /// <summary>
    /// Kept so late picture events can be matched to the user shown now.
    /// </summary>
    GameUserInfo m_gameUserInfo;

    public void Play(GameUserInfo gameUserInfo)
    {
        SetActive(true);

        if (gameUserInfo == null)
        {
            texPhoto.mainTexture = null;
            labelRankNum.text = "-";
            labelSetCount.text = "0";
            labelLegendBallCount.text = "0";
            labelRareBallCount.text = "0";
            labelNormalBallCount.text = "0";
            labelName.text = Localization.Get("RankError");
            UpdateRankMedal(0);
        }
        else
        {
            var rank = gameUserInfo.collectionRank;

            if (gameUserInfo.collectionNormalBallCount == 1 &&
                gameUserInfo.collectionLegendBallCount == 0 &&
                gameUserInfo.collectionRareBallCount == 0)
            {
                // A user whose only ball is a single normal ball gets 9999, shown as "-" with no
                // medal.
                rank = 9999;
            }

            texPhoto.mainTexture = MonoSingletonNoCreate<PlatformManager>.Instance.GetUserPicture(gameUserInfo.id);
            labelRankNum.text = rank == 9999 ? "-" : rank.ToString();
            labelSetCount.text = gameUserInfo.collectionSetCount.ToString();
            labelLegendBallCount.text = gameUserInfo.collectionLegendBallCount.ToString();
            labelRareBallCount.text = gameUserInfo.collectionRareBallCount.ToString();
            labelNormalBallCount.text = gameUserInfo.collectionNormalBallCount.ToString();
            labelName.text = gameUserInfo.name;
            UpdateRankMedal(rank);

            if (texPhoto.mainTexture == null)
            {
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

    /// <summary>
    /// Medal i is shown for rank i + 1; with three medals, rank 2 activates index 1, and ranks 0 or
    /// 9999 show none.
    /// </summary>
    private void UpdateRankMedal(int rank)
    {
        var medalCount = goHighRankMedals.Length;

        for (int i = 0; i < medalCount; i++)
        {
            goHighRankMedals[i].SetActive((i + 1) == rank);
        }
    }

    private void OnPictureLoadComplete(string id, Texture2D tex)
    {
        // Pictures for other users are ignored and leave the subscription in place.
        if (m_gameUserInfo != null && id == m_gameUserInfo.id)
        {
            texPhoto.mainTexture = tex;
            MonoSingletonNoCreate<PlatformManager>.Instance.eventPictureLoadComplete -= OnPictureLoadComplete;
        }
    }
}
