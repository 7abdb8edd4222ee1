/*
 * Shifts every child widget by the same offset so that their combined bounds, in this transform's
 * space, are centred on this object's origin; it runs on each enable.
 */
using UnityEngine;

/// <summary>
/// 画面の真ん中にUIを寄せる
/// ※すべてのワイドジェットはSide-Center-Middleでアンカーする
/// </summary>
public class NguiCenterObject : MonoBehaviour
{
	void OnEnable()
	{
		Center();
	}

	public void Center()
	{
		//子オブジェクトからワイドジェット取得
		UIWidget[] wList = this.GetComponentsInChildren<UIWidget>();
		 
		//全てのワイドジェット囲んだサイズを作成
		Bounds totalBounds = new Bounds();
		foreach (UIWidget w in wList)
		{
			Bounds bounds = w.CalculateBounds(transform);
			// A zero size marks the union as still empty, so the first widget's bounds replace the
			// default box at the origin instead of being merged with it.
			if (totalBounds.size == Vector3.zero)
			{
				totalBounds = bounds;
			}
			else
			{
				totalBounds.Encapsulate(bounds);
			}
		}
		 
		//真ん中座標を出して、ワイドジェット全部を負の方向へ移動させる
		Vector3 a = ((totalBounds.max - totalBounds.min) / 2) + totalBounds.min;
		Vector3 b = -a;
		foreach (UIWidget w in wList)
		{
			w.transform.localPosition += b;
		}
	}
}
