// Stand-in for Unity's ParticleSystem: emits nothing; keeps whether it plays and its time.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_playing;
		private bool m_paused;

		public float time { get; set; }
		public bool isPlaying { get { return m_playing && !m_paused; } }
		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { return !m_playing; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			m_playing = true;
			m_paused = false;
			ForChildren(withChildren, ps => { ps.m_playing = true; ps.m_paused = false; });
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_playing = false;
			m_paused = false;
			ForChildren(withChildren, ps => { ps.m_playing = false; ps.m_paused = false; });
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			m_paused = true;
			ForChildren(withChildren, ps => ps.m_paused = true);
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			time = 0f;
			ForChildren(withChildren, ps => ps.time = 0f);
		}

		// Advances the time by t (from 0 when restart); the system is then paused, as Unity leaves it.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart)
				time = 0f;
			time += t;
			m_playing = true;
			m_paused = true;
			ForChildren(withChildren, ps =>
			{
				if (restart)
					ps.time = 0f;
				ps.time += t;
				ps.m_playing = true;
				ps.m_paused = true;
			});
		}

		public void Simulate(float t) { Simulate(t, true, true); }

		private void ForChildren(bool withChildren, System.Action<ParticleSystem> action)
		{
			if (!withChildren)
				return;
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
				if (ps != this)
					action(ps);
		}
	}
}
