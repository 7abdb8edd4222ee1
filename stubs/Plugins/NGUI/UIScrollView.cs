// Stand-in for NGUI's UIScrollView: a panel whose content scrolls by moving the panel's transform
// while its clip offset moves the other way, so the clipped window stays in place.
// Moves are made at once, so there is never a spring in motion.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	private UIPanel m_panel;

	public UIPanel panel
	{
		get
		{
			if (m_panel == null) m_panel = GetComponent<UIPanel>();
			return m_panel;
		}
	}

	// Stops the spring that eases the view back into place (none runs here)
	public void DisableSpring()
	{
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 offset = panel.clipOffset;
			panel.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
		}
	}
}
