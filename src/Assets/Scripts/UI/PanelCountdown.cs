/*
 * Closes on the start button. When SetData turned auto resume on, it also closes by itself: at
 * once on regaining focus, or half a second after the app resumes while
 * UIPopupPanelManager.CurrentLevel is 1.
 */
using UnityEngine;
using System.Collections;

public class PanelCountdown : UIPopupPanel
{
	[SerializeField]
	GameObject btnStart;

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	void Awake()
	{
		UIEventListener.Get(btnStart).onClick = OnClickFunction;
	}

	protected override void OnOnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			return;
		}

		if (m_isAutoResume && UIPopupPanelManager.CurrentLevel == 1)
		{
			StartCoroutine(WaitAndOut());
		}
	}

	protected override void OnFocus()
	{
		if (m_isAutoResume)
		{
			Out();
		}
	}

	////////////////////////// public ////////////////////////////

	bool m_isAutoResume;

	public void SetData(bool isAutoResume)
	{
		m_isAutoResume = isAutoResume;
	}

	////////////////////////// private ////////////////////////////

	void OnClickFunction(GameObject go)
	{
		if (go == btnStart)
		{
			Out();
		}
	}

	////////////////////////// coroutine ////////////////////////////

	IEnumerator WaitAndOut()
	{
		// This is a real-time wait, so it still ends when the time scale is zero.
		yield return new WaitForSecondsRealtime(0.5f);

		Out();
	}
}
