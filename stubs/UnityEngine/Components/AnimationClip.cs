// Stand-in for Unity's AnimationClip: a named clip with its wrap mode, as long as the scene's clip of that name (Host.ClipLengths; 0 for a placeholder).
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length
		{
			get
			{
				float seconds;
				Host.ClipLengths.TryGetValue(name ?? "", out seconds);
				return seconds;
			}
		}
		public WrapMode wrapMode { get; set; }
		public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
