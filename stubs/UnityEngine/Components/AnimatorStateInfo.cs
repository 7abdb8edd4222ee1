// Stand-in for Unity's AnimatorStateInfo: the current state's name, progress and loop flag.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_name;

		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get; internal set; }

		public bool IsName(string name) { return m_name == name; }
	}
}
