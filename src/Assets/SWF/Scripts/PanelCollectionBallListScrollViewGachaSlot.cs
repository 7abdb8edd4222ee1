/*
 * Shows objCenter while the InDistanceDelegator reports the gacha slot in the centre, and raises
 * eventInCenter on entry. OnEnable reapplies the current in-state so the marker matches on
 * re-enable.
 */
using UnityEngine;
using System;

public class PanelCollectionBallListScrollViewGachaSlot : MonoBehaviourObject
{
	[SerializeField]
	GameObject objCenter;

	[SerializeField]
	InDistanceDelegator inDistanceDelegator;

	public Action eventInCenter;

	void Start()
	{
		inDistanceDelegator.eventIn += OnInCenter;
		inDistanceDelegator.eventOut += OnOutCenter;
	}

	void OnEnable()
	{
		PlayCenter(inDistanceDelegator.IsIn());
	}

	void OnInCenter()
	{
		Utility.SafeInvoke(eventInCenter);
		PlayCenter(true);
	}

	void OnOutCenter()
	{
		PlayCenter(false);
	}

	void PlayCenter(bool isCenter)
	{
		objCenter.SetActive(isCenter);
	}
}
