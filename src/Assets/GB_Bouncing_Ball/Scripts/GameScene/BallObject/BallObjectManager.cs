/*
 * Tracks the player's balls for one game. PlayGame stores the play settings and loads the ball
 * textures. Ready parks one unlaunched ball at a position, and PlayReadyBall, PlayNewBall and
 * PlayBoostBall launch balls into the played list. Every ball taken from the pool gets the loaded
 * textures and has OnDestroyBall attached to its eventDestroy. That handler removes the ball from
 * the list, re-raises eventDestroy, and raises eventDestroyAll once the list is empty. PlayGame
 * must run before any Ready or launch, since those pass m_playBallInfo and the textures on to each
 * ball; Clear stops everything and drops the settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BallObjectManager : MonoSingletonNoCreate<BallObjectManager>
{
    /// <summary>
    /// Raised with each played ball that is destroyed, after it has been removed from the list.
    /// </summary>
    public System.Action<BallObject> eventDestroy;
    /// <summary>
    /// Raised, with the last destroyed ball, when no played balls remain.
    /// </summary>
    public System.Action<BallObject> eventDestroyAll;
    [SerializeField]
    private BallObjectPool ballObjectPool = null;
    private Texture2D m_texDefault = null;
    private Texture2D m_texAttack = null;
    private Texture2D m_texGroggy = null;
    /// <summary>
    /// Balls in flight; the ready ball joins this list only when it is launched.
    /// </summary>
    private LinkedList<BallObject> m_listBallObject = new LinkedList<BallObject>();
    private PlayBallInfo m_playBallInfo = null;
    private BallObject m_readyBallObject = null;

	public void Clear()
	{
        if(m_readyBallObject != null)
        {
            m_readyBallObject.Stop();
            m_readyBallObject = null;
        }

        foreach(var item in m_listBallObject)
        {
            item.Stop();
        }
        m_listBallObject.Clear();

        m_playBallInfo = null;
    }

    public void PlayGame(int ballId, int ballUpgradeLevel, float damageBonus)
    {
        m_playBallInfo = new PlayBallInfo(ballId, ballUpgradeLevel, damageBonus);

        var ball = CommonDefine.GetBall(ballId);
        ResourceManager.LoadBall(ball.assetId, out m_texDefault, out m_texAttack, out m_texGroggy);
    }

    public void Ready(Vector3 position)
    {
        if (m_readyBallObject != null)
        {
            m_readyBallObject.Stop();
        }

        m_readyBallObject = ballObjectPool.GetObject();
        m_readyBallObject.SetTexture(m_texDefault, m_texAttack, m_texGroggy);
        m_readyBallObject.Ready(position, m_playBallInfo);
        m_readyBallObject.eventDestroy += OnDestroyBall;
    }

    public void PlayReadyBall()
    {
        if(m_readyBallObject == null)
        {
            return;
        }

        // Picks a start angle between the two limits and flips its sign at random, so launches
        // lean either way with equal odds.
        var angle = UnityEngine.Random.Range(CommonDefine.BALL_START_ANGLE_MIN, CommonDefine.BALL_START_ANGLE_MAX) * Mathf.Deg2Rad;
        if(UnityEngine.Random.Range(0, 2) == 0)
        {
            angle = -angle;
        }

        // An angle of 0 points straight up; 30 degrees gives (-0.5, 0.866), and -30 degrees
        // mirrors it to (0.5, 0.866).
        var direction = new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle)).normalized;

        // The destroy handler was already attached in Ready, so it is not attached again here.
        m_listBallObject.AddLast(m_readyBallObject);
        m_readyBallObject.Play(m_readyBallObject._position, direction, m_playBallInfo);

        // Plays the normal judgment effect at the launch point.
        MonoSingletonNoCreate<CoolbombObjectManager>.Instance.Judgment(m_readyBallObject._position, CommonDefine.JUDGMENT.NORMAL);
        // Clearing the field makes IsReadyBall false, so another call returns early until Ready
        // runs again.
        m_readyBallObject = null;
    }

	public void PlayNewBall(Vector3 position, bool isLeftDirection)
	{
        var angle = UnityEngine.Random.Range(CommonDefine.BALL_NEWBALL_ANGLE_MIN, CommonDefine.BALL_NEWBALL_ANGLE_MAX) * Mathf.Deg2Rad;
        // Here the caller's isLeftDirection mirrors the angle instead of a coin flip.
        if(isLeftDirection)
        {
            angle = -angle;
        }

        var direction = new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle));
        PlayBall(position, direction);
	}

    public BallObject PlayBoostBall(Vector3 position)
    {
        var angle = UnityEngine.Random.Range(CommonDefine.BALL_NEWBALL_ANGLE_MIN, CommonDefine.BALL_NEWBALL_ANGLE_MAX) * Mathf.Deg2Rad;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            angle = -angle;
        }

        var direction = new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle));
        var ballObject = PlayBall(position, direction);
        // The boost starts after the ball is already playing, and the ball is returned so the
        // caller can keep it.
        ballObject.StartBoost();
        return ballObject;
    }

    private BallObject PlayBall(Vector3 position, Vector2 direction)
    {
        var ballObject = ballObjectPool.GetObject();
        ballObject.SetTexture(m_texDefault, m_texAttack, m_texGroggy);

        m_listBallObject.AddLast(ballObject);
        ballObject.eventDestroy += OnDestroyBall;
        ballObject.Play(position, direction, m_playBallInfo);

        // Reports the new count, which already includes this ball.
        MonoSingletonNoCreate<GameCenterManager>.Instance.ScreenBallCount(BallCount);
        return ballObject;
    }

    private void OnDestroyBall(BallObject ballObject)
    {
        // Detaching first keeps a pooled ball that is reused later from carrying two subscriptions
        // and calling this handler twice.
        ballObject.eventDestroy -= OnDestroyBall;

        m_listBallObject.Remove(ballObject);
        Utility.SafeInvoke(eventDestroy, ballObject);

        if(m_listBallObject.Count == 0)
        {
            Utility.SafeInvoke(eventDestroyAll, ballObject);
        }
    }

    // read only
    public bool IsReadyBall
    {
        get
        {
            return m_readyBallObject != null;
        }
    }

    public LinkedList<BallObject> GetPlayedBallObjects()
    {
        // Returns the live list, not a copy, so changes made by the caller affect the manager.
        return m_listBallObject;
    }

    public int BallCount
    {
        get
        {
            return m_listBallObject.Count;
        }
    }

    public BallObject ReadyBallObject
    {
        get
        {
            return m_readyBallObject;
        }
    }
}
