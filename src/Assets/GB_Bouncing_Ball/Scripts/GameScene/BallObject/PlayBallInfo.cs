using UnityEngine;

/// <summary>
/// Power and speed of the balls of one game
/// </summary>
public class PlayBallInfo
{
    private float m_damage;
    private float m_speed;

    public PlayBallInfo(int ballId, int upgradeLevel, float damageBonus)
    {
        // Damage in wall hp: one a power level, plus the bonuses
        m_damage = upgradeLevel + CommonDefine.TEMP_BALL_DAMAGE_BONUS + damageBonus;

        // Distance a second: the screen's height
        m_speed = CommonDefine.SCREEN_HEIGHT + CommonDefine.TEMP_BALL_START_SPEED_BONUS;
    }

    // Speed after judgmentCount good judgments: a ball size faster each, up to the judgment booster's top speed
    public float GetBallSpeed(int judgmentCount)
    {
        return Mathf.Min(m_speed + CommonDefine.BALL_SIZE * judgmentCount, m_speed * (1f + CommonDefine.BALL_JUDGMENT_SPEED_BOOST));
    }

    public float Damage
    {
        get { return m_damage; }
    }

    public float Speed
    {
        get { return m_speed; }
    }
}
