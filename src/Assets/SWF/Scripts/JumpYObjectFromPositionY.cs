/*
 * Sets this object's local y each frame from the y distance between a stand point and a target,
 * keeping x and z.
 */
using UnityEngine;
using System.Collections;

///
/// ObjectのY座標を距離で調整 (近いほど跳ね上がる)
///
public class JumpYObjectFromPositionY : MonoBehaviourObject
{
	[SerializeField]
	Transform standTransform; // 距離計算の起点

	[SerializeField]
	Transform targetTransform; // 距離計算の目的地点

	[SerializeField]
	bool isParentTarget; // Targetが仲間(parent)かどうか

	[SerializeField]
	float minDistance; // 最小の距離

	[SerializeField]
	float maxDistance = 100.0f; // 最大の距離

	[SerializeField]
	float targetJumpY = 0.0f; // 最小の距離でのY

	[SerializeField]
	float farJumpY = 0.0f; // 最大の距離でのY

	void OnEnable()
	{
		StartCoroutine(UpdatePosition());
	}

	public void UpdatePositionNow()
	{
		float distance = isParentTarget ? Mathf.Abs(targetTransform.localPosition.y - (-standTransform.localPosition.y)) : Mathf.Abs(targetTransform.position.y - standTransform.position.y);

		// The distance is mapped to 0 at minDistance and 1 at maxDistance, clamped, and y moves
		// from targetJumpY to farJumpY. With 0, 100, 20 and 0, a distance of 50 gives 0.5 and y
		// 10.
		var dur01 = Mathf.Clamp01((distance - minDistance) / (maxDistance - minDistance));

		Vector3 localPosition = _localPosition;
		localPosition.y = (farJumpY - targetJumpY) * dur01 + targetJumpY;
		_localPosition = localPosition;
	}

	///
	/// Update Position
	IEnumerator UpdatePosition()
	{
		while (true)
		{
			UpdatePositionNow();

			yield return new WaitForEndOfFrame();
		}
	}
}
