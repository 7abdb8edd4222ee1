/*
 * Popup that lists the player's normal, rare and legend ball counts, the level amount each grade's
 * count converts to, the max upgrade level and the current level. Labels are written in OnIn each
 * time the popup opens. Its only control is a close button.
 */
using UnityEngine;

public class PanelRequiredBall : UIPopupPanel
{
    [SerializeField]
    private UILabel[] labelMyBallCounts;

    [SerializeField]
    private UILabel[] labelBallToLevelCount;

    [SerializeField]
    private UILabel labelMaxLevel;

    [SerializeField]
    private UILabel labelMyLevel;

    [SerializeField]
    private GameObject btnClose;

    private void Awake()
    {
        UIEventListener.Get(btnClose).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall = false)
    {
        // Index 0 is normal, 1 is rare and 2 is legend, so each label array needs at least three
        // entries.
        labelMyBallCounts[0].text = MonoSingletonNoCreate<AccountManager>.Instance.NormalBallCount.ToString();
        labelMyBallCounts[1].text = MonoSingletonNoCreate<AccountManager>.Instance.RareBallCount.ToString();
        labelMyBallCounts[2].text = MonoSingletonNoCreate<AccountManager>.Instance.LegendBallCount.ToString();

        // Each label shows that grade's ball count multiplied by its grade-to-level constant from
        // CommonDefine.
        labelBallToLevelCount[0].text = (MonoSingletonNoCreate<AccountManager>.Instance.NormalBallCount * CommonDefine.BALL_GRADE_NORMAL_TO_BALL_LEVEL).ToString();
        labelBallToLevelCount[1].text = (MonoSingletonNoCreate<AccountManager>.Instance.RareBallCount * CommonDefine.BALL_GRADE_RARE_TO_BALL_LEVEL).ToString();
        labelBallToLevelCount[2].text = (MonoSingletonNoCreate<AccountManager>.Instance.LegendBallCount * CommonDefine.BALL_GRADE_LEGEND_TO_BALL_LEVEL).ToString();

        labelMaxLevel.text = MonoSingletonNoCreate<AccountManager>.Instance.MaxUpgradeLevel.ToString();
        labelMyLevel.text = Localization.Format("Lv.Num", MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel);
    }

    #region ClickFunction

    private void OnClickFunction(GameObject go)
    {
        if (go == btnClose)
        {
            // Close only calls Out; no values are saved or changed here.
            Out();
        }
    }

    #endregion
}
