/*
 * Watches the distance from a stand point to a target and fires eventIn or eventOut only when the
 * target moves between inside and outside inDistance. OnEnable records the current state without
 * firing, then a coroutine rechecks it once a frame until the component is disabled.
 */
using UnityEngine;
using System;
using System.Collections;

///
/// Raises eventIn / eventOut when the target comes within / leaves the distance
///
public class InDistanceDelegator : MonoBehaviourObject
{
	[SerializeField]
	Transform standTransform; // 距離計算の起点

	[SerializeField]
	Transform targetTransform; // 距離計算の目的地点

	[SerializeField]
	bool isParentTarget; // Targetが仲間(parent)かどうか

	[SerializeField]
	bool xDistanceCheck = true; // X座標で距離チェックを行うか

	[SerializeField]
	bool yDistanceCheck = true; // Y座標で距離チェックを行うか

	[SerializeField]
	float inDistance = 50.0f; // この距離以内ならIn

	public Action eventIn;
	public Action eventOut;

	bool m_isIn;

	void OnEnable()
	{
		m_isIn = IsIn();

		StartCoroutine(UpdateDistance());
	}

	public bool IsIn()
	{
		return Distance() <= inDistance;
	}

	float Distance()
	{
		if (xDistanceCheck && yDistanceCheck)
		{
			// With isParentTarget the distance is the length of target.localPosition plus
			// standTransform.localPosition: a stand at x -100 and a target at x 100 give 0, so the
			// target is in.
			return isParentTarget ? Vector3.Distance(-standTransform.localPosition, targetTransform.localPosition) : Vector3.Distance(standTransform.position, targetTransform.position);
		}

		if (xDistanceCheck)
		{
			return isParentTarget ? Mathf.Abs(targetTransform.localPosition.x - (-standTransform.localPosition.x)) : Mathf.Abs(targetTransform.position.x - standTransform.position.x);
		}

		if (yDistanceCheck)
		{
			return isParentTarget ? Mathf.Abs(targetTransform.localPosition.y - (-standTransform.localPosition.y)) : Mathf.Abs(targetTransform.position.y - standTransform.position.y);
		}

		// With neither axis checked the distance is 0, so the target always counts as in.
		return 0;
	}

	///
	/// Check the distance each frame
	IEnumerator UpdateDistance()
	{
		while (true)
		{
			bool isIn = IsIn();

			if (isIn != m_isIn)
			{
				m_isIn = isIn;

				if (isIn)
					Utility.SafeInvoke(eventIn);
				else
					Utility.SafeInvoke(eventOut);
			}

			yield return new WaitForEndOfFrame();
		}
	}
}
