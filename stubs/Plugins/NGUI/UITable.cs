// Stand-in for NGUI's UITable: lays its children out top to bottom (or in rows of 'columns'),
// each taking the room its widgets' bounds need plus padding.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 1;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	public void Reposition()
	{
		List<Transform> children = NGUITools.GetChildList(transform, hideInactive);

		float x = 0f;
		float y = 0f;
		float rowHeight = 0f;
		int column = 0;
		foreach (Transform child in children)
		{
			Bounds b = ChildBounds(child);
			float z = child.localPosition.z;
			// the child's top-left corner goes to (x, y)
			child.localPosition = new Vector3(x - b.min.x + padding.x, y - b.max.y - padding.y, z);

			x += b.size.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, b.size.y + padding.y * 2f);
			if (++column >= columns && columns > 0)
			{
				column = 0;
				x = 0f;
				y -= rowHeight;
				rowHeight = 0f;
			}
		}
	}

	// Bounds of the child's active widgets in the child's own space
	private Bounds ChildBounds(Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>(false);
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
		foreach (UIWidget w in widgets)
		{
			Bounds b = w.CalculateBounds(child);
			Vector3 bMin = b.min;
			Vector3 bMax = b.max;
			min = new Vector3(Mathf.Min(min.x, bMin.x), Mathf.Min(min.y, bMin.y), 0f);
			max = new Vector3(Mathf.Max(max.x, bMax.x), Mathf.Max(max.y, bMax.y), 0f);
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
