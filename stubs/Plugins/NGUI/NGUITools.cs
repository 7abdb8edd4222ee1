// Stand-in for NGUI's NGUITools: the helpers the game calls.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// The children a grid or table lays out, in child order
	public static List<Transform> GetChildList(Transform parent, bool hideInactive)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			children.Add(child);
		}
		return children;
	}

	// Random integer from min to max, both included
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	// The component on the object or on the nearest parent that has it
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;

		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}
}
