// Stand-in for Unity's BoxCollider2D: an axis-aligned box of size (scaled by the transform).
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector2 WorldExtents
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Vector2(Mathf.Abs(size.x * scale.x) * 0.5f, Mathf.Abs(size.y * scale.y) * 0.5f);
			}
		}
	}
}
