// Stand-in for Unity Ads: supported, a rewarded video is always ready, and showing it reports that it was
// watched to the end (ShowResult.Finished).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public enum DebugLevel
		{
			None,
			Error,
			Warning,
			Info,
			Debug
		}

		public static DebugLevel debugLevel { get; set; }

		public static bool isSupported { get { return true; } }

		public static bool IsReady()
		{
			return true;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("[Ads] video shown to the end");
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
	}
}
