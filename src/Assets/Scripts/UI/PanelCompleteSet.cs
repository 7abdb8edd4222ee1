/*
 * Fills a completed-set popup from a ball collection and lets the player share a screenshot of it
 * or leave. SetData puts each ball of the collection into the next free slot of its grade's array,
 * then shows the fixed coin and boost rewards. The share button runs a coroutine that hides the
 * buttons and the coin/gem display and shows the capture logo. It waits a frame, captures and
 * shares, then restores everything one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelCompleteSet : UIPopupPanel
{
	/// <summary>
	/// One display slot: the icon texture and the name label that a ball is written into.
	/// </summary>
	[System.Serializable]
	class Ball
	{
		public UITexture texBall;
		public UILabel labelBallName;
	}

	[SerializeField]
	UILabel labelSetName;
	[SerializeField]
	Ball[] legendBalls;
	[SerializeField]
	Ball[] rareBalls;
	[SerializeField]
	Ball[] normalBalls;
	[SerializeField]
	UILabel labelRewardCoin;
	[SerializeField]
	UILabel labelRewardBoost;
	[SerializeField]
	GameObject btnShare;
	[SerializeField]
	GameObject btnNext;

	void Awake()
	{
		UIEventListener.Get(btnShare).onClick = OnClickFunction;
		UIEventListener.Get(btnNext).onClick = OnClickFunction;
	}

	public void SetData(int collectionId)
	{
		CommonDefine.BallCollection collection = CommonDefine.GetBallCollection(collectionId);
		// An unknown collection id returns here and leaves every label as it was.
		if (collection == null)
		{
			return;
		}

		labelSetName.text = Localization.Get(collection.name);

		// Next free slot index per grade; each one counts up only when a slot is filled.
		int legendCount = 0;
		int rareCount = 0;
		int normalCount = 0;

		foreach (int ballId in collection.vBallId)
		{
			CommonDefine.Ball ball = CommonDefine.GetBall(ballId);
			// Unknown ball ids are skipped and use no slot.
			if (ball == null)
			{
				continue;
			}

			UITexture texBall = null;
			UILabel labelBallName = null;

			switch (ball.ballGradeType)
			{
				case CommonDefine.BALLGRADETYPE.LEGEND:
					// Balls past the end of a grade's array are not shown: with one legend slot
					// and two legend balls, the second leaves texBall null.
					if (legendCount < legendBalls.Length)
					{
						texBall = legendBalls[legendCount].texBall;
						labelBallName = legendBalls[legendCount].labelBallName;
						++legendCount;
					}
					break;
				case CommonDefine.BALLGRADETYPE.RARE:
					if (rareCount < rareBalls.Length)
					{
						texBall = rareBalls[rareCount].texBall;
						labelBallName = rareBalls[rareCount].labelBallName;
						++rareCount;
					}
					break;
				case CommonDefine.BALLGRADETYPE.NORMAL:
					if (normalCount < normalBalls.Length)
					{
						texBall = normalBalls[normalCount].texBall;
						labelBallName = normalBalls[normalCount].labelBallName;
						++normalCount;
					}
					break;
			}

			// Null here also covers a grade outside the three cases above.
			if (texBall != null)
			{
				texBall.mainTexture = ResourceManager.LoadBallIcon(ball.assetId);
			}

			if (labelBallName != null)
			{
				labelBallName.text = Localization.Get(ball.name);
			}
		}

		labelRewardCoin.text = CommonDefine.BALL_COLLECTION_REWARD_COIN.ToString();
		labelRewardBoost.text = Localization.Format("xNum", CommonDefine.BALL_COLLECTION_REWARD_BOOST);
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnShare)
		{
			StartCoroutine(Share());
		}
		else if (go == btnNext)
		{
			Out();
		}
	}

	IEnumerator Share()
	{
		// If a share is already in progress, this call does nothing.
		if (MonoSingletonNoCreate<ShareManager>.Instance.IsSharing)	yield break;

		btnShare.SetActive(false);
		btnNext.SetActive(false);
		MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(true);

		MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(true);

		bool isLowSpec = Singleton<SettingManager>.Instance.IsLowSpec;
		// Low-spec devices get full texture resolution for the capture and are set to limit 1
		// after it.
		if (isLowSpec)
		{
			QualitySettings.masterTextureLimit = 0;
		}

		// Waiting one frame lets the hidden buttons and the shown logo render before the capture.
		yield return null;

		MonoSingletonNoCreate<ShareManager>.Instance.CaptureAndShare(Localization.Format("Share_CompleteSet"));

		yield return null;

		if (isLowSpec)
		{
			QualitySettings.masterTextureLimit = 1;
		}

		MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(false);

		btnShare.SetActive(true);
		btnNext.SetActive(true);
		MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(false);
	}
}
