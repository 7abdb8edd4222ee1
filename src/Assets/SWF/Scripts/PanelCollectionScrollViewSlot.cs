/*
 * One collection entry in the upper scroll view, showing its name and owned/total count, with
 * separate name and count labels for a completed collection. Play fills the labels and hooks the
 * InDistanceDelegator. Centring raises eventInCenter and hides both count labels. Leaving the
 * centre shows the count label that matches the completed state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PanelCollectionScrollViewSlot : MonoBehaviourObject
{
	[SerializeField]
	InDistanceDelegator inDistanceDelegator;

	[SerializeField]
	UILabel labelBallCount;

	[SerializeField]
	UILabel labelNameCollection;

	[SerializeField]
	UILabel labelNameCollected;

	[SerializeField]
	UILabel labelBallCountCollected;

	public Action<PanelCollectionScrollViewSlot> eventInCenter;

	int m_collectionId;
	public int CollectionId { get { return m_collectionId; } }

	bool m_isCollected = false;

	public void Play(CommonDefine.BallCollection ballCollection)
	{
		SetActive(true);

		List<int> vBallId = MonoSingletonNoCreate<AccountManager>.Instance.GetBallListFromCollectionId(ballCollection.id);

		int haveCount = vBallId.Count;
		int maxCount = ballCollection.vBallId.Count;
		
		labelBallCount.text = labelBallCountCollected.text = Localization.Format("Num/Num",haveCount,maxCount);
		labelBallCount.gameObject.SetActive(!inDistanceDelegator.IsIn());

		// A collection is complete when every ball is owned, for example 8 of 8. Play never
		// activates labelBallCountCollected, so it first appears after the slot leaves the centre.
		m_isCollected = haveCount == maxCount;
		if(m_isCollected)
		{
			labelNameCollection.gameObject.SetActive(false);
			labelBallCount.gameObject.SetActive(false);
			labelNameCollected.gameObject.SetActive(true);
			labelNameCollected.text = Localization.Get(ballCollection.name);
		}
		else
		{
			labelNameCollected.gameObject.SetActive(false);
			labelBallCount.gameObject.SetActive(true);
			labelNameCollection.gameObject.SetActive(true);
			labelNameCollection.text = Localization.Get(ballCollection.name);
		}

		m_collectionId = ballCollection.id;
		
		// Each Play adds these handlers again; Stop removes one of each.
		inDistanceDelegator.eventIn += OnInCenter;
		inDistanceDelegator.eventOut += OnOutCenter;
	}
	
	public void Stop()
	{
		SetActive(false);
		inDistanceDelegator.eventIn -= OnInCenter;
		inDistanceDelegator.eventOut -= OnOutCenter;
	}

	void OnInCenter()
	{
		Utility.SafeInvoke(eventInCenter,this);
		labelBallCount.gameObject.SetActive(false);
		labelBallCountCollected.gameObject.SetActive(false);
	}

	void OnOutCenter()
	{
		labelBallCount.gameObject.SetActive(!m_isCollected);
		labelBallCountCollected.gameObject.SetActive(m_isCollected);
	}
}
