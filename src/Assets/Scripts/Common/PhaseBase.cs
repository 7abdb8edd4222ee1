/*
 * Base for a phase. Enter counts entries and sets IsEnter before OnEnter runs, so PhaseCount is 1
 * during the first OnEnter, and Leave calls OnLeave while IsEnter is still true.
 */
using UnityEngine;

/// <summary>
/// Phaseの基底
/// </summary>
public abstract class PhaseBase : MonoBehaviourObject
{
	private bool m_isEnter;
	private int m_phaseCount;

	protected abstract void OnInit(); // 初期化時に行う処理
	protected abstract void OnEnter(); // フェーズに入った際に行う処理
	protected abstract void OnLeave(); // フェーズを出る際に行う処理

	public void Init()
	{
		OnInit();
	}

	// フェーズ開始
	public void Enter()
	{
		m_isEnter = true;

		m_phaseCount++;

		OnEnter();
	}

	// フェーズ終了
	public void Leave()
	{
		OnLeave();

		m_isEnter = false;
	}

	public bool IsEnter
	{
		get { return m_isEnter; }
	}

	public int PhaseCount
	{
		get { return m_phaseCount; }
	}
}
