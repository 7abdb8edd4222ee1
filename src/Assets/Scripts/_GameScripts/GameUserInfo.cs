/*
 * Holds one player's weekly, all-time and collection leaderboard data, each with its own
 * availability flag. It also supplies static comparers shaped for List.Sort. Each comparer puts
 * users who have data for that board ahead of those without, then orders by score or collection
 * counts from highest to lowest.
 */
using UnityEngine;

public class GameUserInfo
{
    public string id = string.Empty;
    public string name = string.Empty;
    public bool isMe;

    public int weeklyRank;
    public int weeklyScore;
    public bool weeklyRankAvailable;

    public int allTimeRank;
    public int allTimeScore;
    public bool allTimeRankAvailable;

    public int collectionRank;
    public int collectionSetCount;
    public int collectionLegendBallCount;
    public int collectionRareBallCount;
    public int collectionNormalBallCount;
    public bool collectionRankAvailable;

    public static int SortWeeklyRank(GameUserInfo a, GameUserInfo b)
    {
        // A user whose flag is false goes after one whose flag is set, because false compares
        // below true. Two users who both lack data compare equal.
        if (!a.weeklyRankAvailable || !b.weeklyRankAvailable)
            return b.weeklyRankAvailable.CompareTo(a.weeklyRankAvailable);

        if (a.weeklyScore == b.weeklyScore)
            return a.weeklyRank.CompareTo(b.weeklyRank) * -1;

        return a.weeklyScore.CompareTo(b.weeklyScore) * -1;
    }

    public static int SortAllTimeRank(GameUserInfo a, GameUserInfo b)
    {
        if (!a.allTimeRankAvailable || !b.allTimeRankAvailable)
            return b.allTimeRankAvailable.CompareTo(a.allTimeRankAvailable);

        if (a.allTimeScore == b.allTimeScore)
            return a.allTimeRank.CompareTo(b.allTimeRank) * -1;

        return a.allTimeScore.CompareTo(b.allTimeScore) * -1;
    }

    public static int SortCollectionRank(GameUserInfo a, GameUserInfo b)
    {
        if (!a.collectionRankAvailable || !b.collectionRankAvailable)
            return b.collectionRankAvailable.CompareTo(a.collectionRankAvailable);

        // Ties fall through set count, then legend, rare and normal balls, each descending, before
        // rank decides.
        if (a.collectionSetCount != b.collectionSetCount)
            return a.collectionSetCount.CompareTo(b.collectionSetCount) * -1;

        if (a.collectionLegendBallCount != b.collectionLegendBallCount)
            return a.collectionLegendBallCount.CompareTo(b.collectionLegendBallCount) * -1;

        if (a.collectionRareBallCount != b.collectionRareBallCount)
            return a.collectionRareBallCount.CompareTo(b.collectionRareBallCount) * -1;

        if (a.collectionNormalBallCount != b.collectionNormalBallCount)
            return a.collectionNormalBallCount.CompareTo(b.collectionNormalBallCount) * -1;

        return a.collectionRank.CompareTo(b.collectionRank) * -1;
    }
}
