// Stand-in for the Everyplay video recording plug-in: keeps the recording state (recording, paused) and prints
// what it would do; no video is made or uploaded. Once a recording exists, a thumbnail is a blank texture and the
// player shares the video from the sharing dialog or the replay (UploadDidComplete with a video id).
using UnityEngine;

public static class Everyplay
{
	public delegate void ThumbnailTextureReadyDelegate(Texture2D texture, bool portrait);
	public delegate void UploadDidCompleteDelegate(int videoId);

	public static event ThumbnailTextureReadyDelegate ThumbnailTextureReady;
	public static event UploadDidCompleteDelegate UploadDidComplete;

	static bool s_isRecording;
	static bool s_isPaused;
	static bool s_hasRecording;
	static int s_lastVideoId;

	public static bool IsRecordingSupported()
	{
		return true;
	}

	public static bool IsRecording()
	{
		return s_isRecording;
	}

	public static bool IsPaused()
	{
		return s_isPaused;
	}

	public static void StartRecording()
	{
		s_isRecording = true;
		s_isPaused = false;
		s_hasRecording = true;
		Debug.Log("[Everyplay] start recording");
	}

	public static void StopRecording()
	{
		s_isRecording = false;
		s_isPaused = false;
		Debug.Log("[Everyplay] stop recording");
	}

	public static void PauseRecording()
	{
		if (s_isRecording)
			s_isPaused = true;
	}

	public static void ResumeRecording()
	{
		s_isPaused = false;
	}

	public static void TakeThumbnail()
	{
		Debug.Log("[Everyplay] take thumbnail");
		if (s_hasRecording && ThumbnailTextureReady != null)
			ThumbnailTextureReady(new Texture2D(Screen.width / 4, Screen.height / 4), Screen.height >= Screen.width);
	}

	public static void ShowSharingModal()
	{
		Debug.Log("[Everyplay] would show the sharing dialog");
		if (!s_hasRecording)
			return;

		// The player shares the recording
		++s_lastVideoId;
		Debug.Log("[Everyplay] video " + s_lastVideoId + " shared");
		if (UploadDidComplete != null)
			UploadDidComplete(s_lastVideoId);
	}

	public static void PlayLastRecording()
	{
		Debug.Log("[Everyplay] would play the last recording");
		// The replay's share button opens the sharing dialog
		if (s_hasRecording)
			ShowSharingModal();
	}

	public static void Show()
	{
		Debug.Log("[Everyplay] would open Everyplay");
	}
}
