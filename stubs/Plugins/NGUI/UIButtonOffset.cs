// Stand-in for NGUI's UIButtonOffset: moves the button by an offset while it is pressed (at once, no tween).
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public Vector3 pressed = new Vector3(2f, -2f, 0f);

	private bool m_isPressed = false;

	void OnPress(bool isPressed)
	{
		if (!enabled || m_isPressed == isPressed) return;

		m_isPressed = isPressed;
		transform.localPosition += isPressed ? pressed : -pressed;
	}
}
