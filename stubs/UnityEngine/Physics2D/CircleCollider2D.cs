// Stand-in for Unity's CircleCollider2D: a circle of radius (scaled by the larger of the transform's x and y scale).
namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override float WorldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
			}
		}

		internal override Vector2 WorldExtents { get { float r = WorldRadius; return new Vector2(r, r); } }
	}
}
