/*
 * Each frame after rendering, scales this transform by a factor that runs linearly from
 * targetScale at minDistance to farScale at maxDistance between two transforms, clamped outside
 * that range. With isFixedScreenRatio, the base scale is the starting local scale adjusted to the
 * screen's height-to-width ratio against a 640 by 1136 reference. That adjustment is recomputed
 * only when the screen size changes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Objectのスケールを距離で調整(Nguiは非対応) 
/// </summary>
public class ScaleObjectFromDistance : MonoBehaviourObject
{
	private const float DEFAULT_SCREEN_WIDTH = 640;
	private const float DEFAULT_SCREEN_HEIGHT = 1136;
	
	[SerializeField]
	Transform standTransform; // スケー計算の起点

	[SerializeField]
	Transform targetTransform; // スケー計算の目的地点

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

	[SerializeField]
	bool isFixedScreenRatio; // スクリーン比に対して補正を行う
	
	[SerializeField]
	bool isSizeUp = true; // サイズ変更ありかどうか
	
	[SerializeField]
	bool isSizeDown = true; // サイズ変更ありかどうか

	private int m_screenWidth;
	private int m_screenHeight;

	Vector3 m_defaultScale = Vector3.zero;
	/// <summary>
	/// Stays at one when isFixedScreenRatio is off, so the factor alone becomes the scale and the
	/// starting scale is not used.
	/// </summary>
	Vector3 m_fixedScale = Vector3.one;

	void OnEnable()
	{
		StartCoroutine(UpdateScale());
	}

	public void UpdateScaleNow()
	{
		if (isFixedScreenRatio)
		{
			// スクリーンサイズの更新があったら
			if (Screen.width > 0 && Screen.height > 0)
			{
				// Zero sizes are skipped, and storing the size stops recomputation until the
				// screen actually changes.
				if (m_screenWidth != Screen.width || m_screenHeight != Screen.height)
				{
					UpdateSize();

					m_screenWidth = Screen.width;
					m_screenHeight = Screen.height;
				}
			}
		}

		float distance = 0;
		if (xDistanceCheck && yDistanceCheck)
		{
			distance = isParentTarget ? Vector3.Distance(-standTransform.localPosition, targetTransform.localPosition) : Vector3.Distance(standTransform.position, targetTransform.position);
		}
		else
		{
			if (xDistanceCheck)
			{
				distance = isParentTarget ? Mathf.Abs(targetTransform.localPosition.x - (-standTransform.localPosition.x)) : Mathf.Abs(targetTransform.position.x - standTransform.position.x );
			}
			else if (yDistanceCheck)
			{
				distance = isParentTarget ? Mathf.Abs (targetTransform.localPosition.y - (-standTransform.localPosition.y)) : Mathf.Abs(targetTransform.position.y - standTransform.position.y);
			}
		}
			
		// Example: min 0, max 100 and distance 50 give 0.5, and targetScale 1 with farScale 0.5
		// gives a factor of 0.75. With both axis checks off, the distance stays 0.
		var dur01 = Mathf.Clamp01((distance - minDistance) / (maxDistance - minDistance));
		var ratio = (farScale - targetScale) * dur01 + targetScale;

		var wkScale = m_fixedScale * ratio;
		wkScale.z = m_fixedScale.z; // 2Dでは一応zも1以外あったらまずいから

		_transform.localScale = wkScale;
	}

	private void UpdateSize()
	{
		var screenWidth = (float)Screen.width;
		var screenHeight = (float)Screen.height;

		var currentRatio = screenHeight / screenWidth;
		var criteriaRatio = DEFAULT_SCREEN_HEIGHT / DEFAULT_SCREEN_WIDTH;
		// Example: a 768 by 1024 screen gives 1.333 against the reference 1.775, so value is about
		// 0.751 and the base scale shrinks by that much unless isSizeDown is off.
		var value = currentRatio / criteriaRatio;

		// サイズが大きくなっているがUpは行わないってことはそのままで良し
		// サイズが小さくなっているがDownは行わないってことはそのままで良し

		if ((value > 1 && !isSizeUp) || (value < 1 && !isSizeDown))
		{
			m_fixedScale = DefaultScale;
			return;
		}

		m_fixedScale = DefaultScale * value;
	}

	/// 
	/// Update Scale
	IEnumerator UpdateScale()
	{
		while (true)
		{
			UpdateScaleNow();

			yield return new WaitForEndOfFrame();
		}
	}

	Vector3 DefaultScale
	{
		get 
		{ 
			// The first read captures the local scale; a scale of exactly zero is captured again
			// on later reads.
			if (m_defaultScale == Vector3.zero)
			{
				m_defaultScale = _transform.localScale;
			}
			return m_defaultScale;
		}
	}
}
