using UnityEngine;

///
/// Touch (mouse) and key input of the game
///
public static class InputHelper
{
	// Screen position of the touch
	public static Vector3 TouchPos
	{
		get { return Input.mousePosition; }
	}

	// Touch is held
	public static bool IsPress
	{
		get { return Input.GetMouseButton(0); }
	}

	// Touch began this frame
	public static bool IsPressed
	{
		get { return Input.GetMouseButtonDown(0); }
	}

	public static int TouchCount
	{
		get { return Input.touchCount; }
	}

	// Android back button
	public static bool IsPressedBackButton
	{
		get { return Input.GetKeyDown(KeyCode.Escape); }
	}
}
