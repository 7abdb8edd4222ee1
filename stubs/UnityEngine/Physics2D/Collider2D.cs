// Stand-in for Unity's Collider2D: a shape placed by its transform; Physics2D tests it as a box or a circle.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal bool IsLive { get { return enabled && gameObject.activeInHierarchy; } }

		// World centre: the transform's position plus the scaled offset.
		internal Vector2 WorldCenter
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 p = transform.position;
				// Unlike Unity, the offset is not rotated.
				return new Vector2(p.x + offset.x * scale.x, p.y + offset.y * scale.y);
			}
		}

		// World half size of the shape's box.
		internal abstract Vector2 WorldExtents { get; }

		// A circle's world radius; negative for a box.
		internal virtual float WorldRadius { get { return -1f; } }
	}
}
