// Stand-in for Unity's 3D Collider: state only (no 3D physics is simulated).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}
