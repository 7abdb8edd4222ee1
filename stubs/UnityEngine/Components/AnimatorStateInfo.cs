// Stand-in for Unity's AnimatorStateInfo: the current state's progress and loop flag.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
		public bool loop { get; internal set; }
	}
}
