// Stand-in for Unity's AudioListener: the master volume, state only.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
