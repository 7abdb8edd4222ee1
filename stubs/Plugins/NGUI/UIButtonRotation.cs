// Stand-in for NGUI's UIButtonRotation: turns the button while it is pressed (at once, no tween).
using UnityEngine;

public class UIButtonRotation : MonoBehaviour
{
	public Vector3 pressed = Vector3.zero;

	private Quaternion m_rotation;
	private bool m_isPressed = false;

	void OnPress(bool isPressed)
	{
		if (!enabled || m_isPressed == isPressed) return;

		m_isPressed = isPressed;
		if (isPressed)
		{
			m_rotation = transform.localRotation;
			transform.localRotation = m_rotation * Quaternion.Euler(pressed);
		}
		else
		{
			transform.localRotation = m_rotation;
		}
	}
}
