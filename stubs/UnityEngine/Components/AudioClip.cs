// Stand-in for Unity's AudioClip: a silent clip with a length in seconds (0 for a placeholder).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}
}
