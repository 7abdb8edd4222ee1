/*
 * Keeps a fever gauge between 0 and 1 for the current game. Each returned ball adds one step, each
 * lost ball subtracts several steps, and reaching 1 turns fever mode on. While fever lasts, a
 * coroutine drains the gauge every frame in proportion to the number of balls in play, and fever
 * ends when the gauge reaches 0. Listeners get eventChangeFeverGauge on every gauge update and
 * eventChangeFeverMode only when the mode flips. Handlers are attached to PhaseGame and
 * BallObjectManager in OnEnable, so both must exist by then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FeverManager : MonoSingletonNoCreate<FeverManager>
{
    public System.Action<bool> eventChangeFeverMode;
    public System.Action<float> eventChangeFeverGauge;
    private bool m_isFeverMode = false;
    private float m_feverGauge = 0.0f;
    private float m_hitBallGauge = 0.0f;

	void OnEnable()
	{
		PhaseGame.Instance.eventEnterGame += OnEnterGame;
		PhaseGame.Instance.eventLeaveGame += OnLeaveGame;
		PhaseGame.Instance.eventJudgmentBall += OnJudgmentBall;
        MonoSingletonNoCreate<BallObjectManager>.Instance.eventDestroy += OnDestroyBall;
	}

	void OnDisable()
	{
		PhaseGame.Instance.eventEnterGame -= OnEnterGame;
		PhaseGame.Instance.eventLeaveGame -= OnLeaveGame;
		PhaseGame.Instance.eventJudgmentBall -= OnJudgmentBall;
        MonoSingletonNoCreate<BallObjectManager>.Instance.eventDestroy -= OnDestroyBall;
	}

    void OnEnterGame()
    {
        // For example, with FEVER_GAUGE_PER_HITBALL at 20, each returned ball adds 0.05, so twenty
        // returns fill the gauge.
        m_hitBallGauge = 1.0f / CommonDefine.FEVER_GAUGE_PER_HITBALL;
        SetFeverGauge(0.0f);
        SetFeverMode(false);
    }

    void OnLeaveGame()
    {
        StopAllCoroutines();
        SetFeverGauge(0.0f);
        SetFeverMode(false);
    }

    void OnJudgmentBall(BallObject ballObject, CommonDefine.JUDGMENT judgment)
    {
        // A ball sent back up fills the gauge
        if (judgment == CommonDefine.JUDGMENT.PERFECT || judgment == CommonDefine.JUDGMENT.NORMAL)
        {
            AddFeverGauge(m_hitBallGauge);
        }
    }

    void OnDestroyBall(BallObject ballObject)
    {
        // A lost ball costs the gauge of several sent back
        AddFeverGauge(-m_hitBallGauge * CommonDefine.FEVER_GAUGE_MISSBALL_FOR_MULTY_HITBALL);
    }

    void AddFeverGauge(float add)
    {
        // Clamping means the gauge must reach exactly 1 to start fever and exactly 0 to end it.
        SetFeverGauge(Mathf.Clamp01(m_feverGauge + add));
    }

    void SetFeverGauge(float gauge)
    {
        m_feverGauge = gauge;
        // This can be reached again while already in fever; SetFeverMode then does nothing because
        // the mode does not change.
        if(m_feverGauge >= 1.0f)
		{
            SetFeverMode(true);
		}

        Utility.SafeInvoke(eventChangeFeverGauge, gauge);
    }

    void SetFeverMode(bool isFeverMode)
    {
        var isChange = (isFeverMode != m_isFeverMode);
        // The field is updated before the event, so handlers that read IsFeverMode see the new
        // mode.
        m_isFeverMode = isFeverMode;

        if (isChange)
        {
            // Stops any running drain loop before starting a new one or leaving fever.
            StopAllCoroutines();

            if (isFeverMode)
            {
                StartCoroutine(UpdateFeverMode());
            }

            Utility.SafeInvoke(eventChangeFeverMode, isFeverMode);
        }
    }

    IEnumerator UpdateFeverMode()
    {
        while (true)
        {
            // The drain scales with the ball count and the frame time, so with no balls in play
            // the gauge does not drain and fever continues. Returned balls still add to the gauge
            // during fever.
            AddFeverGauge(-CommonDefine.FEVER_GAUGE_MINUS_FROM_FEVERMODE * MonoSingletonNoCreate<BallObjectManager>.Instance.BallCount * PhaseGame.Instance.UpdateDeltaTime);

            if(m_feverGauge <= 0.0f)
			{
				break;
			}

			yield return null;
        }

        SetFeverMode(false);
    }

    public bool IsFeverMode
    {
        get
        {
            return m_isFeverMode;
        }
    }

    public float FeverGauge
    {
        get
        {
            return m_feverGauge;
        }
    }
}
