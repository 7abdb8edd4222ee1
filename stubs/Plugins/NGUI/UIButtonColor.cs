// Stand-in for NGUI's UIButtonColor: tints the button's widget while pressed and greys it while
// disabled, returning to the colour cached as its default.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	public Color disabledColor = Color.grey;

	private Color m_defaultColor = Color.white;
	private bool m_isCached = false;

	// Remembers the widget's present colour as the one to return to
	public void CacheDefaultColor()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) m_defaultColor = widget.color;
		m_isCached = true;
	}

	protected void SetColor(bool isDisabled, bool isPressed)
	{
		if (!m_isCached) CacheDefaultColor();
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null) return;

		if (isDisabled) widget.color = disabledColor;
		else if (isPressed) widget.color = pressed;
		else widget.color = m_defaultColor;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled) SetColor(false, isPressed);
	}
}
