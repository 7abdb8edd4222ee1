// Stand-in for Unity's AnimationState: one clip's playing state inside an Animation.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }

		// Playing while enabled and not past its end (a loop plays on).
		internal bool IsRunning
		{
			get
			{
				if (!enabled)
					return false;
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
					return true;
				return speed >= 0f ? time < length : time > 0f;
			}
		}
	}
}
