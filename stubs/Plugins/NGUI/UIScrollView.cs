// Stand-in for NGUI's UIScrollView: a panel whose content scrolls by moving the panel's transform
// while its clip offset moves the other way, so the clipped window stays in place.
// Moves are made at once, so there is never a spring in motion. A press on the view drags its content with the
// touch; let go, a UICenterOnChild under it centres the nearest child.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	private UIPanel m_panel;
	private Vector3 m_pressTouch;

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

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			m_pressTouch = Input.mousePosition;
			return;
		}

		MoveRelative(Input.mousePosition - m_pressTouch);
		UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
		if (center != null) center.Recenter();
	}
}
