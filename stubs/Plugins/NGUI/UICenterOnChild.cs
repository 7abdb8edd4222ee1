// Stand-in for NGUI's UICenterOnChild: on Recenter, finds the active child nearest the centre of
// the scroll view's clipped window, moves the scroll view (at once) to put that child in the centre,
// and tells onCenter which child it is.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	private GameObject m_centeredObject;

	public void Recenter()
	{
		UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (scrollView == null) return;

		Transform panelTrans = scrollView.transform;
		UIPanel panel = scrollView.panel;
		Vector3 center = Vector3.zero;
		if (panel != null)
		{
			center = new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f);
		}

		Transform closest = null;
		Vector3 closestPos = Vector3.zero;
		float minDistance = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;

			Vector3 pos = NGUIMath.Relative(child, panelTrans, Vector3.zero);
			float distance = Vector3.Distance(new Vector3(pos.x, pos.y, 0f), center);
			if (distance < minDistance)
			{
				minDistance = distance;
				closest = child;
				closestPos = pos;
			}
		}

		if (closest == null) return;

		Vector3 offset = closestPos - center;
		offset.z = 0f;
		scrollView.MoveRelative(-offset);

		m_centeredObject = closest.gameObject;
		if (onCenter != null) onCenter(m_centeredObject);
	}
}
