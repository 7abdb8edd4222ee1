// Stand-in for Unity's Animator: keeps the state last played; a state finishes at once.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get; set; }

		// No states run here: playing, stopping and updating change nothing to sample.
		public void Play(string stateName) { }

		public void Stop() { }

		public void Update(float deltaTime) { }

		// The current state has always reached its end.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.normalizedTime = 1f;
			return info;
		}
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}
}
