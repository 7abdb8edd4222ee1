// Stand-in for Unity's ContactPoint2D: where two colliders touched.
namespace UnityEngine
{
	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
	}
}
