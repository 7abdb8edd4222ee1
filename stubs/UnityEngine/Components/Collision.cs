// Stand-in for Unity's 3D Collision: what OnCollisionEnter would receive (nothing sends it without 3D physics).
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
	}
}
