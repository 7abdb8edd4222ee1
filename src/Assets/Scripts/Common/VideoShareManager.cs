/*
 * Wraps the Everyplay SDK for gameplay video recording: it subscribes to thumbnail and upload
 * events while enabled, pauses and resumes recording along with the app, and starts or stops
 * recording only when the record-video setting is on and the device supports recording. A finished
 * recording sets a flag that ClearVideo resets, and the latest thumbnail texture is kept for
 * callers.
 */
using UnityEngine;

using MiniJSON;

public class VideoShareManager : MonoSingletonNoCreate<VideoShareManager>
{
	void OnEnable()
	{
		Everyplay.ThumbnailTextureReady += OnThumbnailTextureReady;
		Everyplay.UploadDidComplete += OnUploadDidComplete;
	}

	void OnDisable()
	{
		Everyplay.ThumbnailTextureReady -= OnThumbnailTextureReady;
		Everyplay.UploadDidComplete -= OnUploadDidComplete;
	}

	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			if (Everyplay.IsRecording())
				Everyplay.PauseRecording();
		}
		else
		{
			if (Everyplay.IsPaused())
				Everyplay.ResumeRecording();
		}
	}

	public void StartRecording()
	{
		if (Singleton<SettingManager>.Instance.IsRecordVideo && IsRecordPossible)
		{
			Everyplay.StartRecording();
        }
    }

	public void StopRecording()
	{
		if (Singleton<SettingManager>.Instance.IsRecordVideo && IsRecordPossible)
		{
			Everyplay.StopRecording();
			// Stays true until ClearVideo; it is set whenever stop runs under the same checks as
			// start.
			m_isRecoredVideo = true;
        }
	}

	public void TakeThumbnail()
	{
		if (Singleton<SettingManager>.Instance.IsRecordVideo)
		{
			Everyplay.TakeThumbnail();
		}
	}

	public void OpenShareDialog()
	{
		Everyplay.ShowSharingModal();
	}

	public void PlayLastRecordVideo()
	{
		Everyplay.PlayLastRecording();
	}

	public void ShowEveryplay()
	{
		Everyplay.Show();
	}

	public void ClearVideo()
	{
		m_isRecoredVideo = false;
	}

	private void OnThumbnailTextureReady(Texture2D texture, bool portrait)
	{
		m_texThumbnail = texture;
	}

	private void OnUploadDidComplete(int videoId)
	{
		// Each completed upload is reported to GameCenterManager as a replay share.
		MonoSingletonNoCreate<GameCenterManager>.Instance.ReplayShare();
	}

	public bool IsRecordPossible
	{
		get
		{
			return Everyplay.IsRecordingSupported();
		}
	}

	public bool IsRecording
	{
		get
		{
			return Everyplay.IsRecording();
		}
	}

	public Texture2D ThumbnailTexture
	{
		get
		{
			return m_texThumbnail;
		}
	}

	public bool IsRecoredVideo
	{
		get
		{
			return m_isRecoredVideo;
		}
	}

	private Texture2D m_texThumbnail;
	private bool m_isRecoredVideo = false;
}
