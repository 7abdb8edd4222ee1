// Stand-in for Unity's Rigidbody2D: a body that Physics2D.Step moves by its velocity (kinematic bodies stay put).
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		internal Vector2 m_force;

		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; } = 1f;

		// A force (mass 1) acts over the next step.
		public void AddForce(Vector2 force) { m_force += force; }
	}
}
