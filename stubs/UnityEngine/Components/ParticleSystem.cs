// Stand-in for Unity's ParticleSystem: emits nothing; keeps its time (and its child systems').
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private float m_time;

		public void Play() { }

		public void Stop() { }

		public void Clear()
		{
			foreach (ParticleSystem ps in WithChildren(true))
				ps.m_time = 0f;
		}

		// Advances the time by t (from 0 when restart).
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in WithChildren(withChildren))
				ps.m_time = (restart ? 0f : ps.m_time) + t;
		}

		private ParticleSystem[] WithChildren(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
