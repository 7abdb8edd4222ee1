/*
 * One ball entry in the ball list. Play loads the ball's icon, tints it by whether the account
 * owns the ball, and hooks the delegator's entry event so centring raises eventInCenter with this
 * slot. Stop hides the slot and unhooks the event.
 */
using UnityEngine;
using System;

public class PanelCollectionBallListScrollViewSlot : MonoBehaviourObject
{
	[SerializeField]
	UITexture texBall;

	[SerializeField]
	InDistanceDelegator inDistanceDelegator;

	/// <summary>
	/// By default owned balls get an almost transparent white tint and unowned balls black.
	/// </summary>
	[SerializeField]
	Color colorCollectBall = new Color(1.0f,1.0f,1.0f,0.01f);
	
	[SerializeField]
	Color colorNoCollectBall = Color.black;

	public Action<PanelCollectionBallListScrollViewSlot> eventInCenter;

	int m_ballId;
	public int BallId { get { return m_ballId; } }

	public void Play(int ballId)
	{
		SetActive(true);

		m_ballId = ballId;
		UpdateMyBall();
		
		inDistanceDelegator.eventIn += OnInCenter;
	}
	
	public void Stop()
	{
		SetActive(false);
		inDistanceDelegator.eventIn -= OnInCenter;
	}

	void UpdateMyBall()
	{
		CommonDefine.Ball ball = CommonDefine.GetBall(m_ballId);
		texBall.mainTexture = ResourceManager.LoadBallIcon(ball.assetId);
		if(MonoSingletonNoCreate<AccountManager>.Instance.IsMyBall(m_ballId))
		{
			texBall.color = colorCollectBall;
		}
		else
		{
			texBall.color = colorNoCollectBall;
		}
	}

	void OnInCenter()
	{
		Utility.SafeInvoke(eventInCenter,this);
	}
}
