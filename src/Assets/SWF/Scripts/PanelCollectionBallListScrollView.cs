/*
 * Builds the lower scroll view from a hidden template, with one slot for each ball id in a
 * collection. It shows the centred ball's name under its grade label, or the gacha label when the
 * gacha slot is centred. Play rebuilds everything for a collection and can jump to a chosen ball.
 * Centre events from the ball slots and the gacha slot update the labels here. They are then
 * passed up, as eventInCenter with the ball id or as eventGachaInCenter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PanelCollectionBallListScrollView : MonoBehaviour
{
	[SerializeField]
	UIScrollView uiScrollView;

	[SerializeField]
	UIGrid uiGrid;

	[SerializeField]
	GameObject originalObject;

	[SerializeField]
	PanelCollectionBallListScrollViewGachaSlot slotGacha;

	[SerializeField]
	UILabel labelNormalName;
	
	[SerializeField]
	UILabel labelRareName;

	[SerializeField]
	UILabel labelLegendName;

	[SerializeField]
	UILabel labelBallCount;

	[SerializeField]
	UILabel labelGacha;

	List<PanelCollectionBallListScrollViewSlot> m_vSlot = new List<PanelCollectionBallListScrollViewSlot>();

	int m_collectionId;

	public Action<int> eventInCenter;

	public Action eventGachaInCenter;

	void Awake()
	{
		originalObject.SetActive(false);
		// Ball slots are named by a zero-padded five-digit id; this name is above every such name,
		// so it orders after them when the grid sorts by name.
		slotGacha.gameObject.name = "99999";
		slotGacha.eventInCenter = OnGachaInCenter;
	}

	public void Play (int collectionId)
	{
		Play (collectionId , -1);
	}

	public void Play (int collectionId,int selectBallId)
	{
		m_collectionId = collectionId;
		MakeSlots (selectBallId);
		UpdateBallCount ();
	}

	void UpdateBallCount ()
	{
		// haveCount counts owned balls in this collection and maxCount all of its balls, for
		// example 3 and 8, formatted with the Num/Num key.
		List<int> vBallId = MonoSingletonNoCreate<AccountManager>.Instance.GetBallListFromCollectionId(m_collectionId);
		CommonDefine.BallCollection collection = CommonDefine.GetBallCollection(m_collectionId);

		int haveCount = vBallId.Count;
		int maxCount = collection.vBallId.Count;
		labelBallCount.text = Localization.Format("Num/Num",haveCount,maxCount);
	}

	public void UpdateBallName(int ballId)
	{
		bool isMyBall = MonoSingletonNoCreate<AccountManager>.Instance.IsMyBall(ballId);
		CommonDefine.Ball ball = CommonDefine.GetBall(ballId);
		// An unowned ball shows the hidden-name text instead of its own name.
		string ballName = isMyBall ? Localization.Get(ball.name) : Localization.Get("PanelCollection_HideBallName");
		// Only the label for the ball's grade is shown; a grade outside these three leaves the
		// name labels unchanged.
		switch(ball.ballGradeType)
		{
			case CommonDefine.BALLGRADETYPE.NORMAL:
				labelNormalName.gameObject.SetActive(true);
				labelRareName.gameObject.SetActive(false);
				labelLegendName.gameObject.SetActive(false);
				labelNormalName.text = ballName;
				break;
			case CommonDefine.BALLGRADETYPE.RARE:
				labelNormalName.gameObject.SetActive(false);
				labelRareName.gameObject.SetActive(true);
				labelLegendName.gameObject.SetActive(false);
				labelRareName.text = ballName;
				break;
			case CommonDefine.BALLGRADETYPE.LEGEND:
				labelNormalName.gameObject.SetActive(false);
				labelRareName.gameObject.SetActive(false);
				labelLegendName.gameObject.SetActive(true);
				labelLegendName.text = ballName;
				break;
		}

		labelGacha.gameObject.SetActive(false);
	}

	public void UpdateGacha ()
	{
		labelNormalName.gameObject.SetActive(false);
		labelRareName.gameObject.SetActive(false);
		labelLegendName.gameObject.SetActive(false);
		labelGacha.gameObject.SetActive(true);
	}

	void MakeSlots (int selectBallId)
	{
		CommonDefine.BallCollection collection = CommonDefine.GetBallCollection(m_collectionId);

		// DestroyImmediate removes the old slots at once, so Reposition below lays out only the
		// new ones.
		foreach(PanelCollectionBallListScrollViewSlot slot in m_vSlot)
		{
			DestroyImmediate(slot.gameObject);
		}
		m_vSlot.Clear ();
		
		foreach(int ballId in collection.vBallId)
		{
			MakeSlot(ballId);
		}
		
		uiGrid.Reposition ();
		
		// Distance-based scaling is applied straight after Reposition has placed the new slots.
		ScaleObjectFromDistance[] vScaleData = GetComponentsInChildren<ScaleObjectFromDistance>();
		foreach(ScaleObjectFromDistance scaleData in vScaleData)
		{
			scaleData.UpdateScaleNow();
		}

		// -1 leaves the scroll untouched. Otherwise springing stops and the view returns to its
		// origin, then moves by minus the chosen slot's position so that slot sits at the origin.
		// Its centre handler is called directly.
		if(selectBallId != -1)
		{
			uiScrollView.DisableSpring();
			uiScrollView.MoveRelative(-uiScrollView.transform.localPosition);

			foreach(PanelCollectionBallListScrollViewSlot slot in m_vSlot)
			{
				if(slot.BallId == selectBallId)
				{
					uiScrollView.MoveRelative(-slot._localPosition);
					OnInCenter(slot);
					break;
				}
			}
		}
	}

	void MakeSlot (int ballId)
	{
		GameObject instance = GameObject.Instantiate(originalObject) as GameObject;
		PanelCollectionBallListScrollViewSlot slot = instance.GetComponent<PanelCollectionBallListScrollViewSlot>();
		Utility.SetParentSaveChildLocalTranform(uiGrid.transform, instance.transform);
		// Zero padding, for example ball 42 named "00042", keeps name order equal to numeric
		// order.
		instance.name = string.Format("{0:00000}",ballId);
		slot.eventInCenter = OnInCenter;
		slot.Play (ballId);
		m_vSlot.Add(slot);
	}

	void OnInCenter (PanelCollectionBallListScrollViewSlot slot)
	{
		UpdateBallName(slot.BallId);
		Utility.SafeInvoke(eventInCenter,slot.BallId);
	}

	void OnGachaInCenter()
	{
		UpdateGacha();
		Utility.SafeInvoke(eventGachaInCenter);
	}
}
