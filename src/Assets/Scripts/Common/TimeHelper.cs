using UnityEngine;

///
/// Time access of the game
///
public static class TimeHelper
{
	public static float timeScale
	{
		get { return Time.timeScale; }
		set { Time.timeScale = value; }
	}

	// Scaled game time
	public static float time
	{
		get { return Time.time; }
	}

	// Real time (runs while timeScale is 0)
	public static float realtime
	{
		get { return Time.realtimeSinceStartup; }
	}

	public static float updateDeltaTime
	{
		get { return Time.deltaTime; }
	}

	public static float unscaledDeltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	public static float fixedDeltaTime
	{
		get { return Time.fixedDeltaTime; }
	}
}
