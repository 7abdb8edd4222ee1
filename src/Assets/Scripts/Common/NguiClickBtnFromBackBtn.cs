/*
 * On the back button, sends OnClick to the target, or to this GameObject when none is set, but
 * only while the enclosing popup panel has focus and is not animating in or out.
 */
using UnityEngine;

/// <summary>
/// BackButtonをクリックするとボタンを押された処理を行う
/// </summary>
public class NguiClickBtnFromBackBtn : MonoBehaviour
{
	[SerializeField]
	GameObject target; // クリックターゲット

	void Awake()
	{
		if (target == null)
		{
			target = this.gameObject;
		}
	}

	void Update()
	{
		if (InputHelper.IsPressedBackButton)
		{
			UIPopupPanel pupupPanel = GetComponentInParent<UIPopupPanel>();
			if (pupupPanel != null && pupupPanel.IsFocus && !pupupPanel.IsInOrOutAnimationPlaying)
			{
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
