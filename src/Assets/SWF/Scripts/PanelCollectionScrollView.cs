/*
 * Builds the upper scroll view from a hidden template, with one slot per ball collection. It lays
 * the slots out and puts top and bottom colliders one cell past the grid's ends. Play rebuilds the
 * slots and centres the requested collection. Slot centre events are passed up as eventInCenter
 * with the collection id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PanelCollectionScrollView : MonoBehaviour
{
	[SerializeField]
	UIScrollView uiScrollView;
	
	[SerializeField]
	UIGrid uiGrid;
	
	[SerializeField]
	GameObject originalSlot;
	
	[SerializeField]
	Transform topCollider;
	
	[SerializeField]
	Transform bottomCollider;
	
	List<PanelCollectionScrollViewSlot> m_vSlot = new List<PanelCollectionScrollViewSlot>();

	public Action<int> eventInCenter;
	
	void Awake()
	{
		originalSlot.SetActive(false);
	}
	
	public void Play (int selectCollectionId)
	{
		MakeSlots (selectCollectionId);
	}
	
	void MakeSlots (int selectCollectionId)
	{
		foreach(PanelCollectionScrollViewSlot slot in m_vSlot)
		{
			DestroyImmediate(slot.gameObject);
		}
		m_vSlot.Clear ();
		
		List<CommonDefine.BallCollection> vBallCollection = CommonDefine.GetBallCollectionList();
		foreach(CommonDefine.BallCollection ballCollection in vBallCollection)
		{
			MakeSlot(ballCollection);
		}
		
		uiGrid.Reposition ();
		
		ScaleObjectFromDistance[] vScaleData = GetComponentsInChildren<ScaleObjectFromDistance>();
		foreach(ScaleObjectFromDistance scaleData in vScaleData)
		{
			scaleData.UpdateScaleNow();
		}

		// Position components are also refreshed after Reposition so they use the new slot
		// positions.
		JumpYObjectFromPositionY[] vJumpData = GetComponentsInChildren<JumpYObjectFromPositionY>();
		foreach(JumpYObjectFromPositionY jumpData in vJumpData)
		{
			jumpData.UpdatePositionNow();
		}
		
		// For cellHeight 100 and 6 slots, the colliders sit at y 100 and -600, one cell beyond
		// slots laid from 0 down to -500.
		topCollider.localPosition = new Vector2(0,uiGrid.cellHeight);
		bottomCollider.localPosition = new Vector2(0,-uiGrid.cellHeight * m_vSlot.Count);
		uiScrollView.DisableSpring();
		// The view returns to its origin, then moves by minus the chosen slot's position; an id
		// with no slot leaves it at the origin and raises no event.
		uiScrollView.MoveRelative(-uiScrollView.transform.localPosition);

		foreach(PanelCollectionScrollViewSlot slot in m_vSlot)
		{
			if(slot.CollectionId == selectCollectionId)
			{
				uiScrollView.MoveRelative(-slot._localPosition);
				OnInCenter(slot);
				break;
			}
		}
	}

	void MakeSlot (CommonDefine.BallCollection ballCollection)
	{
		GameObject instance = GameObject.Instantiate(originalSlot) as GameObject;
		PanelCollectionScrollViewSlot slot = instance.GetComponent<PanelCollectionScrollViewSlot>();
		Utility.SetParentSaveChildLocalTranform(uiGrid.transform, instance.transform);
		instance.name = string.Format("{0:00000}",ballCollection.id);
		slot.eventInCenter = OnInCenter;
		slot.Play (ballCollection);
		m_vSlot.Add(slot);
	}

	void OnInCenter(PanelCollectionScrollViewSlot slot)
	{
		Utility.SafeInvoke(eventInCenter,slot.CollectionId);
	}
}
