/*
 * Quits the app on the back button, but only while the enclosing popup panel has focus and is not
 * playing its in or out animation.
 */
using UnityEngine;

/// <summary>
/// BackButtonを押したらアプリケーション終了
/// </summary>
public class NguiApplicationQuitFromBackBtn : MonoBehaviour
{
	void Update()
	{
		if (InputHelper.IsPressedBackButton)
		{
			UIPopupPanel pupupPanel = GetComponentInParent<UIPopupPanel>();
			if (pupupPanel != null && pupupPanel.IsFocus && !pupupPanel.IsInOrOutAnimationPlaying)
			{
				Application.Quit();
			}
		}
	}
}
