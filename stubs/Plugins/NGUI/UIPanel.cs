// Stand-in for NGUI's UIPanel: the owner of the widgets below it, with the depth that orders
// panels and the clip region (a rectangle in the panel's space, moved by the clip offset a scroll
// view changes; no size means no clipping). Nothing is drawn here.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Centre x, y and size z, w of the clip rectangle
	public Vector4 baseClipRegion = Vector4.zero;

	private int m_depth = 0;
	private Vector2 m_clipOffset = Vector2.zero;

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	public Vector2 clipOffset
	{
		get { return m_clipOffset; }
		set { m_clipOffset = value; }
	}

	// Whether a point in world space falls inside the clip rectangle
	public bool IsVisible(Vector3 worldPos)
	{
		if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f) return true;

		Vector3 p = NGUIMath.RootToLocal(transform, worldPos);
		float x = p.x - (baseClipRegion.x + m_clipOffset.x);
		float y = p.y - (baseClipRegion.y + m_clipOffset.y);
		return Mathf.Abs(x) <= baseClipRegion.z * 0.5f && Mathf.Abs(y) <= baseClipRegion.w * 0.5f;
	}

	// Would rebuild the panel's widgets on the next draw, of which there is none
	public void Invalidate(bool includeChildren)
	{
	}
}
