/*
 * Shows the bonus skill granted by a draw: an icon and a colored value label chosen by skill type,
 * and a remaining-time countdown refreshed every frame. PanelWinPrize calls Play with the skill or
 * Stop to hide it; when the countdown reaches zero, the panel asks AccountManager to refresh bonus
 * skills and hides itself.
 */
using System;
using UnityEngine;

public class PanelWinPrizeBonusSkill : MonoBehaviourObject
{
    [SerializeField]
    UITexture texIcon;

    /// <summary>
    /// Indexed by the skill type enum cast to int, as is colorValues, so both need an entry per
    /// type.
    /// </summary>
    [SerializeField]
    Texture2D[] iconTextures;

    [SerializeField]
    UILabel labelValue;

    [SerializeField]
    Color[] colorValues;

    [SerializeField]
    UILabel labelRemainTime;

    [SerializeField]
    GameObject btnSkillInfo;

    AccountManager.PlayedBallCollectionBonusSkill m_playedSkill;

    void Awake()
    {
        UIEventListener.Get(btnSkillInfo).onClick = OnClickFunction;
    }

    public void Play(AccountManager.PlayedBallCollectionBonusSkill playedSkill)
    {
        SetActive(true);

        // A null skill ends hidden, because Stop runs right after the activation above.
        if (playedSkill == null)
        {
            Stop();
            return;
        }

        m_playedSkill = playedSkill;
        texIcon.mainTexture = iconTextures[((int)playedSkill.skillType)];
        var value = 0;

        switch (playedSkill.skillType)
        {
            case CommonDefine.BALLCOLLECTIONSKILLTYPE.BALLDAMAGEPLUS:
            case CommonDefine.BALLCOLLECTIONSKILLTYPE.JUDGMENTNORMALPLUS:
            case CommonDefine.BALLCOLLECTIONSKILLTYPE.JUDGMENTPERFECTPLUS:
                value = (int)(playedSkill.value);
                break;
            case CommonDefine.BALLCOLLECTIONSKILLTYPE.ITEMRATEPLUS:
                // The item rate is shown as a percent, for example 0.25 becomes 25.
                value = (int)((playedSkill.value) * 100f);
                break;
        }

        // The localization key is built from the enum name of the skill type.
        labelValue.text = Localization.Format("PanelWinPrize_BonusSkill_" + playedSkill.skillType, value);
        labelValue.color = colorValues[((int)playedSkill.skillType)];
    }

    public void Stop()
    {
        SetActive(false);
    }

    void Update()
    {
        if (m_playedSkill != null)
        {
            var timeSpan = TimeSpan.FromSeconds(m_playedSkill.RemainTime);
            // Uses total minutes, so 90 minutes shows as 90 rather than 30.
            labelRemainTime.text = Localization.Format("Min:Sec", (int)(timeSpan.TotalMinutes), timeSpan.Seconds);

            if (timeSpan.TotalSeconds == 0)
            {
                MonoSingletonNoCreate<AccountManager>.Instance.UpdateBallCollectionBonusSkill();
                // Cleared so the refresh request is sent only once.
                m_playedSkill = null;
                Stop();
            }
        }
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnSkillInfo)
        {
            MonoSingletonNoCreate<PopupUI>.Instance.PlayMessage(Localization.Get("Message_Head_BonusAbility"), Localization.Get("Message_Msg_BonusAbility"), Localization.Get("Message_Ok_BonusAbility"), null);
        }
    }
}
