/*
 * A tutorial popup that shows the equipped ball's texture and plays the text sequence for the type
 * chosen through SetData, then closes itself when that sequence ends. SetData must be called
 * before the panel comes in.
 */
using System;
using UnityEngine;

public class PanelTutorial : UIPopupPanel
{
    public enum Type
    {
        InitGame,
        WallReturn,
        FirstJudgment,
        MAX_NUM,
    }

    [SerializeField]
    private UITexture texBall;

    [SerializeField]
    private PanelTutorialText[] panelTutorialTexts;

    private Type m_currentType;

    protected override void OnIn(bool isFirstCall)
    {
        Type type = Type.InitGame;

        var equipBall = CommonDefine.GetBall(MonoSingletonNoCreate<AccountManager>.Instance.CurrentBallId);
        Texture2D ballTex;
        Texture2D ballAttackTex;
        Texture2D ballGroggyTex;
        ResourceManager.LoadBall(equipBall.assetId, out ballTex, out ballAttackTex, out ballGroggyTex);
        texBall.mainTexture = ballTex;

        // Texts are matched to Type by array order: the first is InitGame, the second WallReturn,
        // and so on. Only the matching text plays, and the others are stopped.
        foreach (var text in panelTutorialTexts)
        {
            if (type == m_currentType)
            {
                text.eventEnd = OnTextEnd;
                text.Play();
            }
            else
            {
                text.Stop();
            }
            type++;
        }
    }

    public void SetData(Type type)
    {
        m_currentType = type;
    }

    private void OnTextEnd()
    {
        Out();
    }

    public Type CurrentType
    {
        get
        {
            return m_currentType;
        }
    }
}
