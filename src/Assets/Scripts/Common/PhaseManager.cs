/*
 * At Start, finds each phase component in the scene, registers it by its Phase number, initializes
 * and hides every one, then enters the Initialize phase. ChangePhase runs a coroutine that waits
 * one frame if a phase is current, leaves and hides the old phase, closes all popups, records the
 * last phase, then shows and enters the new one, forcing garbage collection after each switch.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// アプリケーションのPhaseを管理します
/// </summary>
public class PhaseManager : MonoSingletonNoCreate<PhaseManager>
{
	public enum Phase : int
	{
		None = -1,
		Initialize = 0,
		Main,
		Game,
		Result,
		Setting,
		MAX_NUM,
	}

	public Action<Phase> eventChangePhase;
	private Dictionary<int, PhaseBase> m_dictPhase = new Dictionary<int, PhaseBase>();
	private int m_startPhase = -1;
	private int m_lastPhase = -1;
	private int m_currentPhase = -1;

	void Start()
	{
		InitPhase();

		StartGame();
	}

	// ゲームスタート
	private void StartGame()
	{
		// すべてのシーンを無効にする
		foreach (var _phaseBase in m_dictPhase.Values)
		{
			_phaseBase.Init();
			_phaseBase.SetActive(false);
		}

		// ゲーム開始
		ChangePhase(m_startPhase);
	}

	/// Phaseの取得
	private PhaseBase GetPhaseBase(int phase)
	{
		if (!m_dictPhase.ContainsKey(phase)) return null;

		return m_dictPhase[phase];
	}

	private bool IsIngamePhase(int phase)
	{
		return false;
	}
	
	/// Phaseの登録
	public void RegisterPhase(int phase, PhaseBase phaseBase, bool isStartPhase)
	{
		// A repeated phase number is ignored, keeping the first component; the last registration
		// flagged as the start phase wins.
		if (m_dictPhase.ContainsKey(phase)) return;

		m_dictPhase.Add(phase, phaseBase);
		phaseBase.SetActive(false);

		if (isStartPhase)
		{
			m_startPhase = phase;
		}
	}

	// Phaseの変更
	public void ChangePhase(int phase)
	{
		// Stopping earlier routines means a second change during the one-frame wait replaces the
		// first, which then never runs.
		StopAllCoroutines();

		StartCoroutine(ChangePhase_Routine(phase));
	}

	IEnumerator ChangePhase_Routine(int phase)
	{
		// With no current phase nothing yields, so the first change completes inside
		// StartCoroutine.
		if (m_currentPhase != -1)
		{
			yield return null;
		}

		var leavePhaseBase = GetPhaseBase(m_currentPhase);
		if (leavePhaseBase != null)
		{
			leavePhaseBase.Leave();
			leavePhaseBase.SetActive(false);
			GC.Collect();
		}

		UIPopupPanelManager.CloseAll();

		m_lastPhase = m_currentPhase;
		m_currentPhase = phase;
		var currentPhaseBase = GetPhaseBase(phase);
		currentPhaseBase.SetActive(true);
		currentPhaseBase.Enter();

		GC.Collect();
	}

	public int CurrentPhase
	{
		get { return m_currentPhase; }
	}
	public int LastPhase
	{
		get { return m_lastPhase; }
	}

	public int CurrentPhaseCount
	{
		get { 
			var phaseBase = GetPhaseBase(m_currentPhase);
			if (phaseBase == null) return 0;
			return phaseBase.PhaseCount; 
		}
	}

	// Phaseの登録
	private void InitPhase()
	{
		RegisterPhase((int)Phase.Initialize, GameObject.FindObjectOfType<PhaseInitialize>(), true);
		RegisterPhase((int)Phase.Main, GameObject.FindObjectOfType<PhaseMain>(), false);
		RegisterPhase((int)Phase.Game, GameObject.FindObjectOfType<PhaseGame>(), false);
		RegisterPhase((int)Phase.Result, GameObject.FindObjectOfType<PhaseResult>(), false);
		RegisterPhase((int)Phase.Setting, GameObject.FindObjectOfType<PhaseSetting>(), false);
	}
	
	public void ChangePhase(Phase phase)
	{
		this.ChangePhase((int)phase);

		// The event fires right after the coroutine starts. When a phase was already current,
		// listeners therefore run a frame before the new phase's Enter.
		Utility.SafeInvoke(eventChangePhase, phase);
	}

	public Phase LastPhaseType
	{
		// Before any change, the stored -1 reads as Phase.None.
		get { return (Phase)m_lastPhase; }
	}
}
