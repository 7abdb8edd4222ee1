/*
 * Judges a falling ball by its vertical distance to this line, with perfect, normal, miss and
 * too-early or too-late bands. It shrinks the normal window with a penalty that decays over time.
 * A penalty while the window is already at its minimum grows a combo, and when the combo reaches
 * JUDGMENT_PENALTY_COMBO_MAX, judgments are blocked for a while. Each frame the sprite is scaled
 * to the current window. Play sets the bonuses and clears the penalty.
 */
using UnityEngine;
using System.Collections;

public class JudgmentLineObject : MonoSingletonNoCreate<JudgmentLineObject> 
{
	#region Variables
	[SerializeField]
	private Transform trBallStartPosition;

	[SerializeField]
	private JudgmentLineObjectSprite judgmentLineObjectSprite;

	[SerializeField]
	private AudioClip audioJudgmentPenalty;

	private Transform m_transform;

	/// <summary>
	/// Fraction in [0, 1] by which the normal window is shrunk; 1 leaves only
	/// JUDGMENT_NORMAL_DELTA_MIN.
	/// </summary>
	private float m_judgmentPenalty = 0.0f;

	private float m_normalBonus = 0.0f;

	private float m_perfectBonus = 0.0f;

	/// <summary>
	/// Penalties taken while the window was already at its minimum.
	/// </summary>
	private float m_penaltyCombo = 0.0f;

	/// <summary>
	/// While true, each judgment attempt is turned into another penalty.
	/// </summary>
	private bool m_isPenaltyBreak = false;
	#endregion
	#region Unity base methods
	protected override void OnAwake()
	{
		// The transform is cached before Stop hides the object until Play.
		m_transform = transform;

		Stop();
	}

	private void OnEnable()
	{
		FeverManager.Instance.eventChangeFeverMode += OnChangeFeverMode;
		FeverManager.Instance.eventChangeFeverGauge += OnChangeFeverGauge;
	}

	private void OnDisable()
	{
		FeverManager.Instance.eventChangeFeverMode -= OnChangeFeverMode;
		FeverManager.Instance.eventChangeFeverGauge -= OnChangeFeverGauge;
	}

	private void Update()
	{
		// With no bonus, a window halved by penalty gives scale 0.5; a bonus can push it above 1.
		float delta = Mathf.Max(0.0f, NormalDelta) / CommonDefine.JUDGMENT_NORMAL_DELTA;

		judgmentLineObjectSprite.SetScale(delta);
	}
	#endregion

	#region Public methods
	public void Play(float normalBonus, float perfectBonus)
	{
		m_normalBonus = normalBonus;
		m_perfectBonus = perfectBonus;

		judgmentLineObjectSprite.SetLevel(AccountManager.Instance.BallUpgradeLevel);

		gameObject.SetActive(true);

		ResetPenalty();
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}

	public CommonDefine.JUDGMENT JudgmentNow(BallObject ballObject)
	{
		// During a break, the penalty restarts every coroutine, including the break timer. The
		// combo is still at its maximum, so the break restarts with a fresh duration.
		if (m_isPenaltyBreak)
		{
			JudgmentPenalty();
			return CommonDefine.JUDGMENT.NONE;
		}

		if (ballObject.IsUpDirection)
			return CommonDefine.JUDGMENT.NONE;

		// Bands by distance: up to PerfectDelta is perfect, up to NormalDelta is normal, and up to
		// NormalDelta plus BALL_SIZE is a miss. Up to plus 1.5 BALL_SIZE is too early or too late,
		// with the ball above the line counting as early; anything farther is NONE.
		float nowDelta = Mathf.Abs(ballObject._position.y - m_transform.position.y);
		CommonDefine.JUDGMENT judgment = CommonDefine.JUDGMENT.NONE;
		
		if (nowDelta <= PerfectDelta)
		{
			judgment = CommonDefine.JUDGMENT.PERFECT;
		}
		else if (nowDelta <= NormalDelta)
		{
			judgment = CommonDefine.JUDGMENT.NORMAL;
		}
		else if (nowDelta <= NormalDelta + CommonDefine.BALL_SIZE)
		{
			judgment = ballObject._position.y > m_transform.position.y ? CommonDefine.JUDGMENT.MISS_EARLY : CommonDefine.JUDGMENT.MISS_LATE;
		}
		else if (nowDelta <= NormalDelta + CommonDefine.BALL_SIZE + (CommonDefine.BALL_SIZE / 2.0f))
		{
			judgment = ballObject._position.y > m_transform.position.y ? CommonDefine.JUDGMENT.TOO_EARLY : CommonDefine.JUDGMENT.TOO_LATE;
		}

		// Only NONE and NORMAL clear the penalty; perfect and miss results leave it as it is.
		if (judgment == CommonDefine.JUDGMENT.NONE || judgment == CommonDefine.JUDGMENT.NORMAL)
		{
			ResetPenalty();
		}

		return judgment;
	}

	public bool IsInJudgmentDelta(BallObject ballObject)
	{
		return (Mathf.Abs(ballObject._position.y - m_transform.position.y) <= NormalDelta);
	}

	public bool IsInLateDelta(BallObject ballObject)
	{
		return (Mathf.Abs(ballObject._position.y - m_transform.position.y) <= NormalDelta + CommonDefine.BALL_SIZE + (CommonDefine.BALL_SIZE / 2.0f));
	}

	public float GetJudgmentDelta(BallObject ballObject)
	{
		return Mathf.Abs(ballObject._position.y - m_transform.position.y);
	}

	public bool IsInSurelyJudgmentDelta(BallObject ballObject)
	{
		return (Mathf.Abs(ballObject._position.y - m_transform.position.y) <= SurelyDelta);
	}

	public bool IsInTutorialJudgmentDelta(BallObject ballObject)
	{
		return (ballObject._position.y < m_transform.position.y);
	}

	public void JudgmentPenalty()
	{
		// Each penalty adds JUDGMENT_PENALRY, capped at 1. It cancels any running decay, colour or
		// break coroutine, then restarts the decay and the colour fade.
		m_judgmentPenalty = Mathf.Min(CommonDefine.JUDGMENT_PENALRY + m_judgmentPenalty, 1.0f);

		judgmentLineObjectSprite.Miss(0);

		StopAllCoroutines();
		StartCoroutine(PlayJudgmentPenalty());
		StartCoroutine(PlayMissColor());

		// The combo grows only when the window was already at its minimum before this penalty.
		if (NormalDelta <= CommonDefine.JUDGMENT_NORMAL_DELTA_MIN)
		{
			m_penaltyCombo++;
		}

		if (m_penaltyCombo >= CommonDefine.JUDGMENT_PENALTY_COMBO_MAX)
		{
			StartCoroutine(PlayPenaltyBreak());
		}

		if (m_isPenaltyBreak == false)
		{
			AudioManager.Instance.PlayAudioClip(audioJudgmentPenalty);
		}
	}

	/// <summary>
	/// Sets the penalty directly and restarts the decay, without the colour fade, combo or sound.
	/// </summary>
	public void SetJudgmentPenalty(float judgmentPenalty)
	{
		m_judgmentPenalty = judgmentPenalty;

		judgmentLineObjectSprite.Miss(0);

		StopAllCoroutines();
		StartCoroutine(PlayJudgmentPenalty());
	}
	#endregion

	//===========================================================
	// Extend methods
	//===========================================================
	private void ResetPenalty()
	{
		StopAllCoroutines();
		m_penaltyCombo = 0.0f;
		m_isPenaltyBreak = false;

		judgmentLineObjectSprite.Break(false);

		m_judgmentPenalty = 0.0f;
		judgmentLineObjectSprite.Miss(0);
	}

	private void OnChangeFeverMode(bool isFeverMode)
	{

	}

	private void OnChangeFeverGauge(float gauge)
	{
	}

	#region Co-routines
	/// <summary>
	/// Holds the penalty for JUDGMENT_PENALRY_TIME, then lowers it by JUDGMENT_PENALRY_RECOVERY per
	/// second of fixed step until zero. The combo clears once the window has grown back above its
	/// minimum.
	/// </summary>
	private IEnumerator PlayJudgmentPenalty()
	{
		float penaltyEndTime = PhaseGame.Instance.CurrentTime + CommonDefine.JUDGMENT_PENALRY_TIME;
		while (true)
		{
			if (PhaseGame.Instance.CurrentTime >= penaltyEndTime)
				break;

			yield return null;
		}

		while(true)
		{
			m_judgmentPenalty = Mathf.Max(0.0f, m_judgmentPenalty - (CommonDefine.JUDGMENT_PENALRY_RECOVERY * PhaseGame.Instance.FixedUpdateDeltaTime));

			if(NormalDelta > CommonDefine.JUDGMENT_NORMAL_DELTA_MIN)
			{
				m_penaltyCombo = 0.0f;
			}

			if (m_judgmentPenalty <= 0.0f)
				break;

			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Passes the ratio of remaining to starting penalty to the sprite, from 1 down to 0, as the
	/// decay proceeds. A zero starting penalty exits at once.
	/// </summary>
	private IEnumerator PlayMissColor()
	{
		float penaltyDelta = m_judgmentPenalty;

		while(true)
		{
			if (penaltyDelta == 0.0f)
				break;

			float dur01 = Mathf.Clamp01(m_judgmentPenalty / penaltyDelta);

			judgmentLineObjectSprite.Miss(dur01);

			if (dur01 <= 0.0f)
				break;

			yield return null;
		}

		judgmentLineObjectSprite.Miss(0);
	}

	/// <summary>
	/// Blocks judgments for JUDGMENT_PENALTY_COMBO_BREAK_TIME of game time, then clears the combo
	/// and the break state.
	/// </summary>
	private IEnumerator PlayPenaltyBreak()
	{
		m_isPenaltyBreak = true;

		judgmentLineObjectSprite.Break(true);

		float penaltyEndTime = PhaseGame.Instance.CurrentTime + CommonDefine.JUDGMENT_PENALTY_COMBO_BREAK_TIME;
		
		while (true)
		{
			if (PhaseGame.Instance.CurrentTime >= penaltyEndTime)
				break;
			
			yield return null;
		}

		m_penaltyCombo = 0.0f;
		judgmentLineObjectSprite.Break(false);

		m_isPenaltyBreak = false;
	}
	#endregion
	#region Accessory methods
	public float PositionY
	{
		get
		{
			return m_transform.position.y;
		}
	}

	public float SurelyDelta
	{
		get
		{
			// Never wider than the normal window.
			return Mathf.Min(NormalDelta, CommonDefine.JUDGMENT_SURELY_DELTA);
		}
	}

	public float PerfectDelta
	{
		get
		{
			// Capped by NormalDelta so the perfect band never exceeds the normal one.
			return Mathf.Min(CommonDefine.JUDGMENT_PERFECT_DELTA + m_perfectBonus, NormalDelta);
		}
	}

	public float NormalDelta
	{
		get
		{
			// For example, a base of 100, a bonus of 20 and a penalty of 0.25 give 120 × 0.75 =
			// 90, unless JUDGMENT_NORMAL_DELTA_MIN is larger.
			return Mathf.Max((CommonDefine.JUDGMENT_NORMAL_DELTA + m_normalBonus) * (1.0f - m_judgmentPenalty), CommonDefine.JUDGMENT_NORMAL_DELTA_MIN);
		}
	}

	public float NormalBottom
	{
		get
		{
			return (m_transform.position.y - NormalDelta);
		}
	}

	public float CurrentJudgmentPenalty
	{
		get
		{
			return m_judgmentPenalty;
		}
	}

	public Vector3 BallStartPosition
	{
		get
		{
			return trBallStartPosition.position;
		}
	}
	#endregion
}
