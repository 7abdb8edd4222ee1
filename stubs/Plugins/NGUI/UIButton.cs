// Stand-in for NGUI's UIButton: a button whose enabled state lives in its collider
// (a disabled collider takes no touches), or in the component itself when it has none.
using UnityEngine;

public class UIButton : UIButtonColor
{
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2D = GetComponent<Collider2D>();
			return col2D == null || col2D.enabled;
		}
		set
		{
			if (isEnabled == value) return;

			Collider col = GetComponent<Collider>();
			Collider2D col2D = GetComponent<Collider2D>();
			if (col != null) col.enabled = value;
			else if (col2D != null) col2D.enabled = value;
			else enabled = value;
			SetColor(!value, false);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (isEnabled) SetColor(false, isPressed);
	}
}
