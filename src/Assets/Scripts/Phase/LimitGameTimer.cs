using UnityEngine;

///
/// Game timer with pause and a limit time.
/// Game time follows the scaled time, real time runs while timeScale is 0.
///
public class LimitGameTimer
{
	private bool m_isPlaying;
	private bool m_isPause;
	private float m_limitTime;

	// Start of the current run, and the time stored from the runs before a pause or stop
	private float m_startTime;
	private float m_startRealTime;
	private float m_storedTime;
	private float m_storedRealTime;

	public void Reset()
	{
		m_isPlaying = false;
		m_isPause = false;
		m_limitTime = 0;
		m_storedTime = 0;
		m_storedRealTime = 0;
	}

	public void SetLimitTime(float limitTime)
	{
		m_limitTime = limitTime;
	}

	public void Play()
	{
		m_isPlaying = true;
		m_isPause = false;
		m_storedTime = 0;
		m_storedRealTime = 0;
		StartRun();
	}

	public void Pause()
	{
		if (!m_isPlaying || m_isPause)
			return;

		StoreRun();
		m_isPause = true;
	}

	public void Resume()
	{
		if (!m_isPlaying || !m_isPause)
			return;

		m_isPause = false;
		StartRun();
	}

	public void Stop()
	{
		if (!m_isPlaying)
			return;

		if (!m_isPause)
			StoreRun();

		m_isPlaying = false;
		m_isPause = false;
	}

	private void StartRun()
	{
		m_startTime = TimeHelper.time;
		m_startRealTime = TimeHelper.realtime;
	}

	private void StoreRun()
	{
		m_storedTime = CurrentTime;
		m_storedRealTime = CurrentRealTime;
	}

	private bool IsRunning
	{
		get { return m_isPlaying && !m_isPause; }
	}

	public bool IsPlaying
	{
		get { return m_isPlaying; }
	}

	public bool IsPause
	{
		get { return m_isPause; }
	}

	// Game time since Play (without pauses)
	public float CurrentTime
	{
		get { return IsRunning ? m_storedTime + (TimeHelper.time - m_startTime) : m_storedTime; }
	}

	// Real time since Play (without pauses)
	public float CurrentRealTime
	{
		get { return IsRunning ? m_storedRealTime + (TimeHelper.realtime - m_startRealTime) : m_storedRealTime; }
	}

	public float RemainRealTime
	{
		get { return Mathf.Max(0, m_limitTime - CurrentRealTime); }
	}
}
