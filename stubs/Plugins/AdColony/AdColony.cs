// Stand-in for the AdColony plug-in: configured zones always have a video available, and showing it reports
// that the video was shown to the end (OnVideoFinished(true)).
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
	public delegate void VideoFinishedDelegate(bool ad_was_shown);

	public static VideoFinishedDelegate OnVideoFinished;

	static List<string> s_zoneIds = new List<string>();

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		s_zoneIds = new List<string>(zoneIds);
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return s_zoneIds.Contains(zoneId);
	}

	/// <summary>
	/// Reports at once, not after real playback.
	/// </summary>
	public static void ShowVideoAd(string zoneId)
	{
		Debug.Log("[AdColony] video of zone " + zoneId + " shown to the end");
		if (OnVideoFinished != null)
			OnVideoFinished(true);
	}
}
