// Stand-in for Unity's Collision2D: what OnCollisionEnter2D receives; collider is the other one.
namespace UnityEngine
{
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }

		// The receiver's velocity less the other's, from before the contact.
		public Vector2 relativeVelocity { get; internal set; }
	}
}
