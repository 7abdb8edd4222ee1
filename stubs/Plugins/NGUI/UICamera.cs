// Stand-in for NGUI's UICamera: marks a camera as the one that sends touches to the interface
// drawn on its layers, and with what kind of colliders (3D or 2D) its widgets are hit.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum EventType
	{
		World_3D,
		UI_3D,
		World_2D,
		UI_2D,
	}

	public EventType eventType = EventType.UI_3D;

	private static List<UICamera> s_list = new List<UICamera>();

	void OnEnable()
	{
		if (!s_list.Contains(this)) s_list.Add(this);
	}

	void OnDisable()
	{
		s_list.Remove(this);
	}

	// The first enabled interface camera that draws the layer
	public static UICamera FindCameraForLayer(int layer)
	{
		s_list.RemoveAll(cam => cam == null);
		int layerMask = 1 << layer;
		foreach (UICamera cam in s_list)
		{
			Camera camera = cam.GetComponent<Camera>();
			if (camera != null && (camera.cullingMask & layerMask) != 0)
			{
				return cam;
			}
		}
		return null;
	}
}
