// Stand-in for the Google Analytics V3 plug-in component: keeps the session state and prints the hits it would send.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public enum DebugMode
	{
		ERROR,
		WARNING,
		INFO,
		VERBOSE
	}

	public string bundleVersion;
	public DebugMode logLevel = DebugMode.ERROR;

	bool m_isSession;

	public void StartSession()
	{
		m_isSession = true;
	}

	public void StopSession()
	{
		m_isSession = false;
	}

	public void LogScreen(string title)
	{
		Debug.Log("[Analytics] screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("[Analytics] event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
	}

	public void DispatchHits()
	{
	}
}
