// Stand-in for the Google Analytics V3 plug-in component: prints the hits it would send.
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

	public void StartSession()
	{
	}

	public void StopSession()
	{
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
