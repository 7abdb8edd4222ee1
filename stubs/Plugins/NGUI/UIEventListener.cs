// Stand-in for NGUI's UIEventListener: turns the touch messages the interface camera sends to an
// object (OnClick, OnPress, OnDragEnd) into delegate calls, while the object's collider is enabled.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragEnd;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	// An object without a collider takes every touch it is sent
	private bool IsColliderEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2D = GetComponent<Collider2D>();
			return col2D == null || col2D.enabled;
		}
	}

	void OnClick()
	{
		if (IsColliderEnabled && onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (IsColliderEnabled && onPress != null) onPress(gameObject, isPressed);
	}

	void OnDragEnd()
	{
		if (IsColliderEnabled && onDragEnd != null) onDragEnd(gameObject);
	}
}
