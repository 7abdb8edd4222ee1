// Stand-in for NGUI's NGUIMath, reduced to the transform arithmetic the widgets here share:
// moves points between a transform's local space and the scene root's space through the chain
// of local positions and scales (UI widgets are not rotated).
using UnityEngine;

public static class NGUIMath
{
	public static Vector3 LocalToRoot(Transform trans, Vector3 point)
	{
		while (trans != null)
		{
			Vector3 scale = trans.localScale;
			Vector3 pos = trans.localPosition;
			point = new Vector3(point.x * scale.x + pos.x, point.y * scale.y + pos.y, point.z * scale.z + pos.z);
			trans = trans.parent;
		}
		return point;
	}

	public static Vector3 RootToLocal(Transform trans, Vector3 point)
	{
		if (trans == null) return point;

		point = RootToLocal(trans.parent, point);
		Vector3 scale = trans.localScale;
		Vector3 pos = trans.localPosition;
		return new Vector3(Divide(point.x - pos.x, scale.x), Divide(point.y - pos.y, scale.y), Divide(point.z - pos.z, scale.z));
	}

	// A point of 'from' expressed in the local space of 'to'
	public static Vector3 Relative(Transform from, Transform to, Vector3 point)
	{
		return RootToLocal(to, LocalToRoot(from, point));
	}

	private static float Divide(float value, float scale)
	{
		return scale == 0f ? 0f : value / scale;
	}
}
