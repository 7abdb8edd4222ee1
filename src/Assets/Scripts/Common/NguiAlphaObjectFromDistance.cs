/*
 * Each frame, after rendering, sets a widget's alpha from the distance between two transforms. The
 * alpha runs linearly from targetScale at minDistance to farScale at maxDistance and is clamped
 * outside that range.
 */
using UnityEngine;
using System.Collections;

///
/// Nguiのalpha値を距離で調整 (NGUI3.0以上対応)
///
public class NguiAlphaObjectFromDistance : MonoBehaviourObject
{
	[SerializeField]
	UIWidget widgetAlpha; // Alpha値セットするWidget

	[SerializeField]
	Transform standTransform; // Alpha値計算の起点

	[SerializeField]
	Transform targetTransform; // Alpha値計算の目的地点

	[SerializeField]
	bool isParentTarget; // Targetが仲間(parent)かどうか
	
	[SerializeField]
	float minDistance; // 最小の距離

	[SerializeField]
	bool xDistanceCheck = true; // X座標で距離チェックを行うか

	[SerializeField]
	bool yDistanceCheck = true; // Y座標で距離チェックを行うか
	
	[SerializeField]
	float maxDistance = 100.0f; // 最大の距離

	[SerializeField]
	float targetScale = 1.0f; // 最小の距離での倍率

	[SerializeField]
	float farScale = 1.0f; // 最大の距離での倍率

	void OnEnable()
	{
		StartCoroutine(UpdateAlpha());
	}

	IEnumerator UpdateAlpha()
	{
		while (true)
		{
			float distance = 0;
			if (xDistanceCheck && yDistanceCheck)
			{
				// With isParentTarget, the stand's local position is negated and compared with the
				// target's local position; otherwise world positions are used.
				distance = isParentTarget ? Vector3.Distance(-standTransform.localPosition, targetTransform.localPosition) : Vector3.Distance(standTransform.position, targetTransform.position); 
			}
			else
			{
				if (xDistanceCheck)
				{
					distance = isParentTarget ? Mathf.Abs(targetTransform.localPosition.x - (-standTransform.localPosition.x)) : Mathf.Abs(targetTransform.position.x - standTransform.position.x);
				}
				else if (yDistanceCheck)
				{
					distance = isParentTarget ? Mathf.Abs(targetTransform.localPosition.y - (-standTransform.localPosition.y)) : Mathf.Abs(targetTransform.position.y - standTransform.position.y);
				}
			}
			// Example: min 10, max 110 and distance 60 give 0.5, and with targetScale 1 and
			// farScale 0 the alpha is 0.5. If both axis checks are off, the distance stays 0.
			var dur01 = Mathf.Clamp01((distance - minDistance) / (maxDistance - minDistance));
			var alpha = (farScale - targetScale) * dur01 + targetScale;

			widgetAlpha.alpha = alpha;

			yield return new WaitForEndOfFrame();
		}
	}
}
