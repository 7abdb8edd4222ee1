// Stand-in for Unity's ParticleSystem: emits nothing; keeps whether it (and its child systems) play and their time.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_playing;
		private bool m_paused;
		private float m_time;

		public bool isPlaying { get { return m_playing && !m_paused; } }

		public void Play()
		{
			foreach (ParticleSystem ps in WithChildren(true))
			{
				ps.m_playing = true;
				ps.m_paused = false;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem ps in WithChildren(true))
			{
				ps.m_playing = false;
				ps.m_paused = false;
			}
		}

		public void Clear()
		{
			foreach (ParticleSystem ps in WithChildren(true))
				ps.m_time = 0f;
		}

		// Advances the time by t (from 0 when restart); the system is then paused, as Unity leaves it.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in WithChildren(withChildren))
			{
				ps.m_time = (restart ? 0f : ps.m_time) + t;
				ps.m_playing = true;
				ps.m_paused = true;
			}
		}

		private ParticleSystem[] WithChildren(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
