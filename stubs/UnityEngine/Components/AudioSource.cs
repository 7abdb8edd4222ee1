// Stand-in for Unity's AudioSource: plays silently; a clip plays for its length (a loop until stopped).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private bool m_playing;
		private bool m_paused;
		private float m_startTime;
		private float m_pausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		// Seconds played of the current clip.
		private float Elapsed
		{
			get
			{
				if (!m_playing)
					return 0f;
				return m_paused ? m_pausedAt : Time.unscaledTime - m_startTime;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!m_playing || m_paused || clip == null)
					return false;
				// Pitch is ignored here, so a clip lasts its length at any pitch; in Unity, pitch
				// changes the playback speed and so the duration.
				return loop || Elapsed < clip.length;
			}
		}

		public void Play()
		{
			m_playing = true;
			m_paused = false;
			m_startTime = Time.unscaledTime;
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
		}

		public void Pause()
		{
			if (!m_playing || m_paused)
				return;
			m_pausedAt = Elapsed;
			m_paused = true;
		}

		public void UnPause()
		{
			if (!m_paused)
				return;
			m_paused = false;
			m_startTime = Time.unscaledTime - m_pausedAt;
		}
	}
}
