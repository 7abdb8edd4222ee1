// Stand-in for Unity's Animator: plays one state at a time, as long as the scene's clip of that name
// (Host.ClipLengths; a placeholder state finishes at once). The engine moves it on in game time.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private float m_time;
		private float m_length;

		public void Play(string stateName)
		{
			m_time = 0f;
			Host.ClipLengths.TryGetValue(stateName ?? "", out m_length);
			Runtime.Animated(this);
		}

		public void Stop() { m_time = m_length; }

		public void Update(float deltaTime) { m_time += deltaTime; }

		/// <summary>
		/// Ignores layerIndex; Unity reports the given layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.normalizedTime = m_length > 0f ? m_time / m_length : 1f;
			return info;
		}
	}
}
