// Stand-in for NGUI's UIButtonScale: scales the button up while it is pressed (at once, no tween).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	private Vector3 m_scale;
	private bool m_isPressed = false;

	void OnPress(bool isPressed)
	{
		if (!enabled || m_isPressed == isPressed) return;

		m_isPressed = isPressed;
		if (isPressed)
		{
			m_scale = transform.localScale;
			transform.localScale = new Vector3(m_scale.x * pressed.x, m_scale.y * pressed.y, m_scale.z * pressed.z);
		}
		else
		{
			transform.localScale = m_scale;
		}
	}
}
