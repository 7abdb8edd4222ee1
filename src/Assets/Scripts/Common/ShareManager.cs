using UnityEngine;

///
/// Sharing of screen captures through the device's share sheet
///
public class ShareManager : MonoSingletonNoCreate<ShareManager>
{
	private bool m_isSharing = false;

	public bool IsSharing
	{
		get { return m_isSharing; }
	}

	// Captures the screen, then shares the picture with the text
	public void CaptureAndShare(string text)
	{
		if (m_isSharing)
			return;

		m_isSharing = true;
		MonoSingletonNoCreate<CaptureManager>.Instance.CaptureAndSaveFile((path) =>
		{
			if (string.IsNullOrEmpty(path))
			{
				m_isSharing = false;
				return;
			}

			ShareImage(path, string.Empty, string.Empty, text);
		});
	}

	public void ShareImage(string path, string subject, string title, string text)
	{
		NativeShare.Share(path, subject, title, text);

		m_isSharing = false;
	}
}
