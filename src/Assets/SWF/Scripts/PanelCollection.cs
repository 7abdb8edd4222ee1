/*
 * Drives the collection screen, which has an upper scroll view of collections and a lower scroll
 * view of the balls in the centred collection, plus a gacha slot. Centre events from both views
 * set m_currentCollectionId, m_ballId and m_isCenterGacha, and these decide whether the
 * start/share buttons or the gacha button show. Before raising a gacha request, TryGacha saves
 * both scroll positions and that state. The next OnIn re-centres the saved collection, and
 * PlayBallList then restores the rest. Centring the gacha slot opens the gem panel and centring a
 * ball closes it, while gem changes refresh the gacha-possible marker.
 */
using UnityEngine;
using System.Collections;
using System;

public class PanelCollection : UIPopupPanel
{
	[SerializeField]
	PanelCollectionScrollView panelCollectionScrollView;

	[SerializeField]
	UIScrollView uiCollectionScrollView;

	[SerializeField]
	PanelCollectionBallListScrollView panelCollectionBallListScrollView;

	[SerializeField]
	UIScrollView uiCollectionBallListScrollView;

	[SerializeField]
	UILabel labelSetNum;

	[SerializeField]
	UILabel labelLegendNum;

	[SerializeField]
	UILabel labelRareNum;

	[SerializeField]
	UILabel labelNormalNum;

	[SerializeField]
	UILabel labelBallCount;


	[SerializeField]
	GameObject btnRandom;

	[SerializeField]
	GameObject btnStart;

	[SerializeField]
	GameObject btnGacha;
	
	[SerializeField]
	UILabel labelGachaGem;

	[SerializeField]
	GameObject objCompleteSet;

	[SerializeField]
	GameObject gachaPossibleObject;

	[SerializeField]
	GameObject btnShare;

	[SerializeField]
	GameObject btnBack;

	[SerializeField]
	AudioClip audioScroll;

	/// <summary>
	/// -1 means no collection has been centred since OnIn; OnCollectionInCenter uses that to jump
	/// to the current ball only on the first centring.
	/// </summary>
	int m_currentCollectionId = -1;
	int m_ballId = -1;

	public Action eventBack;

	public Action<int> eventGacha;

	bool m_isCenterGacha = false;
	/// <summary>
	/// Set by SaveScrollPosition and cleared by LoadScrollPosition, so a saved position is restored
	/// once, on the next ball-list build.
	/// </summary>
	bool m_isSaveScrollPosition = false;
	int m_saveCollectionId = -1;

	int m_saveBallId = -1;
	bool m_saveIsCenterGacha = false;

	/// <summary>
	/// Frame count at OnIn; PlayAudioScroll stays silent for the first five frames so building and
	/// centring the lists does not play the scroll sound.
	/// </summary>
	int m_inUpdateCount = 0;

	void Awake()
	{
		UIEventListener.Get(btnRandom).onClick = OnClickFunction;
		UIEventListener.Get(btnStart).onClick = OnClickFunction;
		UIEventListener.Get(btnGacha).onClick = OnClickFunction;
		UIEventListener.Get(btnShare).onClick = OnClickFunction;
		UIEventListener.Get(btnBack).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		m_inUpdateCount = Time.frameCount;
		m_currentCollectionId = -1;
		m_ballId = -1;

		panelCollectionScrollView.eventInCenter = OnCollectionInCenter;
		panelCollectionBallListScrollView.eventInCenter = OnBallInCenter;
		panelCollectionBallListScrollView.eventGachaInCenter = OnGachaInCenter;

		// With a saved position, re-centres the collection that was in view before the gacha;
		// otherwise, the collection of the account's current ball.
		if(m_isSaveScrollPosition)
		{
			panelCollectionScrollView.Play(m_saveCollectionId);
		}
		else
		{
			CommonDefine.Ball ball = CommonDefine.GetBall(MonoSingletonNoCreate<AccountManager>.Instance.CurrentBallId);
			panelCollectionScrollView.Play(ball.collectionId);
		}

		labelGachaGem.text = CommonDefine.GEM_GACHA.ToString();
		UpdateBallCount();
		UpdateGachaPossible();
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem += OnChangeGem;
	}

	protected override void OnStopPanel()
	{
		// Closes the gem panel that UpdateGachaButton may have opened.
		PanelGems2 panelGem = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();
		panelGem.Out();
	}

	protected override void OnOut()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem -= OnChangeGem;
	}

	protected override void OnFocus()
	{
		UpdateButton();
	}

	void PlayBallList(int collectionId,bool ballSelect)
	{
		CommonDefine.Ball ball = CommonDefine.GetBall(MonoSingletonNoCreate<AccountManager>.Instance.CurrentBallId);
		// ballSelect is true only on the first centring after OnIn, so later scrolling back to the
		// current ball's collection does not move the list to that ball.
		if(ballSelect && ball.collectionId == collectionId)
		{
			panelCollectionBallListScrollView.Play(collectionId,ball.id);
		}
		else
		{
			panelCollectionBallListScrollView.Play(collectionId);
		}

		// Restoring after the ball list is rebuilt lets the saved positions and centred state
		// replace those the rebuild just set.
		if(m_isSaveScrollPosition)
		{
			LoadScrollPosition();
		}
	}

	void UpdateBallCount()
	{
		labelSetNum.text = MonoSingletonNoCreate<AccountManager>.Instance.CollectionSetCount.ToString();
		labelLegendNum.text = MonoSingletonNoCreate<AccountManager>.Instance.LegendBallCount.ToString();
		labelRareNum.text = MonoSingletonNoCreate<AccountManager>.Instance.RareBallCount.ToString();
		labelNormalNum.text = MonoSingletonNoCreate<AccountManager>.Instance.NormalBallCount.ToString();
		// Percentage of all balls owned, cut down by the int cast; for example, 37 of 120 gives
		// 30.83 and shows 30.
		labelBallCount.text = Localization.Format("Num%",
			(int)((float)MonoSingletonNoCreate<AccountManager>.Instance.BallList.Count / (float)CommonDefine.GetBallList().Count * 100)
		);
	}

	void UpdateGachaPossible()
	{
		// The marker shows only when the centred collection is incomplete and the account has at
		// least GEM_GACHA gems.
		gachaPossibleObject.SetActive(
			(!MonoSingletonNoCreate<AccountManager>.Instance.IsCollected(m_currentCollectionId)) && 
			(MonoSingletonNoCreate<AccountManager>.Instance.Gem >= CommonDefine.GEM_GACHA)
		);
	}
	
	void UpdateButton()
	{
		if(m_isCenterGacha)
		{
			UpdateGachaButton();
		}
		else
		{
			UpdateStartShareButton();
		}
	}

	void PlayGem()
	{
		PanelGems2 panelGem = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();
		panelGem.SetData(false);
		panelGem.In(UIPopupPanelManager.CurrentLevelDepth);
		labelBallCount.gameObject.SetActive(false);
	}
	
	void PlayTotalCount()
	{
		PanelGems2 panelGem = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();
		panelGem.Out();
		labelBallCount.gameObject.SetActive(true);
	}

	void UpdateStartShareButton()
	{
		PlayTotalCount();
		btnStart.SetActive(true);
		btnShare.SetActive(true);
		btnGacha.SetActive(false);

		// Start and share stay visible but are disabled for a ball the account does not own.
		if(MonoSingletonNoCreate<AccountManager>.Instance.IsMyBall(m_ballId))
		{
			btnStart.GetComponent<UIButton>().isEnabled = true;
			btnShare.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			btnStart.GetComponent<UIButton>().isEnabled = false;
			btnShare.GetComponent<UIButton>().isEnabled = false;
		}
		objCompleteSet.SetActive(false);
	}

	void UpdateGachaButton()
	{
		PlayGem();
		btnStart.SetActive(false);
		btnShare.SetActive(false);
		btnGacha.SetActive(true);
		bool isCollected = MonoSingletonNoCreate<AccountManager>.Instance.IsCollected(m_currentCollectionId);
		// A completed collection disables gacha and shows the complete-set object instead.
		btnGacha.GetComponent<UIButton>().isEnabled = !isCollected;
		objCompleteSet.SetActive(isCollected);
	}

	void GoBack()
	{
		Out();
		Utility.SafeInvoke (eventBack);
	}

	void TryGacha()
	{
		// Saving before raising eventGacha lets the next OnIn return to this collection and the
		// gacha slot.
		SaveScrollPosition();
		Utility.SafeInvoke (eventGacha,m_currentCollectionId);
	}

	void SaveScrollPosition()
	{
		m_isSaveScrollPosition = true;
		UIScrollViewPositionSaver.SavePosition(uiCollectionBallListScrollView);
		UIScrollViewPositionSaver.SavePosition(uiCollectionScrollView);
		m_saveCollectionId = m_currentCollectionId;

		m_saveBallId = m_ballId;
		m_saveIsCenterGacha = m_isCenterGacha;
	}

	void LoadScrollPosition()
	{
		UIScrollViewPositionSaver.LoadPosition(uiCollectionScrollView);
		UIScrollViewPositionSaver.LoadPosition(uiCollectionBallListScrollView);
		m_isSaveScrollPosition = false;

		m_currentCollectionId = m_saveCollectionId;
		m_ballId = m_saveBallId;
		m_isCenterGacha = m_saveIsCenterGacha;

		if(m_isCenterGacha)
		{
			UpdateGachaButton();
			panelCollectionBallListScrollView.UpdateGacha();
		}
		else
		{
			UpdateStartShareButton();
			panelCollectionBallListScrollView.UpdateBallName(m_ballId);
		}
	}

	void PlayAudioScroll()
	{
		if(Time.frameCount - m_inUpdateCount < 5)return;
		MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip (audioScroll);
	}

	void OnCollectionInCenter(int collectionId)
	{
		// PlayBallList runs before m_currentCollectionId is updated, so it still sees -1 on the
		// first centring.
		PlayBallList(collectionId,m_currentCollectionId == -1);
		m_currentCollectionId = collectionId;

		// While the gacha slot stays centred, this refreshes the completed state for the newly
		// centred collection.
		if(m_isCenterGacha)
		{
			UpdateGachaButton();
			PlayAudioScroll();
		}
		UpdateGachaPossible();
	}

	void OnBallInCenter(int ballId)
	{
		// The sound plays when leaving the gacha slot or moving to a different ball, but not while
		// m_ballId is still -1 from OnIn or when the same ball re-centres.
		if(m_isCenterGacha || (m_ballId != -1 && m_ballId != ballId))
		{
			PlayAudioScroll();
		}
		m_ballId = ballId;
		m_isCenterGacha = false;
		UpdateStartShareButton();
	}

	void OnGachaInCenter()
	{
		m_isCenterGacha = true;
		PlayAudioScroll();
		UpdateGachaButton();
	}

	void OnChangeGem(bool isFromSet)
	{
		UpdateGachaPossible();
	}

	void OnClickFunction (GameObject go)
	{
		if(go == btnRandom)
		{
			MonoSingletonNoCreate<AccountManager>.Instance.RandomBallMode();
			MonoSingletonNoCreate<AccountManager>.Instance.SelectRandomBall();
			GoBack();
		}
		else if(go == btnStart)
		{
			MonoSingletonNoCreate<AccountManager>.Instance.SelectBall(m_ballId);
			MonoSingletonNoCreate<AnalyticsManager>.Instance.CollectionSelectBall(m_ballId);
			GoBack();
		}
		else if(go == btnGacha)
		{
			TryGacha();
		}
		else if(go == btnShare)
		{
			StartCoroutine(Share());
		}
		else if(go == btnBack)
		{
			GoBack();
		}
	}

	IEnumerator Share()
	{
		// A share already in progress makes this do nothing.
		if(MonoSingletonNoCreate<ShareManager>.Instance.IsSharing)yield break;

		// Buttons and the coin/gem display are hidden and the logo shown before the capture, then
		// put back afterwards.
		btnShare.SetActive(false);
		btnBack.SetActive(false);
		btnStart.SetActive(false);
		btnRandom.SetActive(false);
		
		MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(true);
		MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(true);
		bool isLowSpec = Singleton<SettingManager>.Instance.IsLowSpec;
		// On low-spec devices the master texture limit is set to 0, full resolution, around the
		// capture and set back to 1 afterwards.
		if(isLowSpec)
		{
			QualitySettings.masterTextureLimit = 0;
		}
		
		// Waiting a frame lets the hidden UI and logo take effect before CaptureAndShare.
		yield return null;

		MonoSingletonNoCreate<ShareManager>.Instance.CaptureAndShare (Localization.Format("Share_Collection"));

		// One more frame passes before the UI and texture limit are restored.
		yield return null;
		
		if(isLowSpec)
		{
			QualitySettings.masterTextureLimit = 1;
		}
		
		MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(false);
		
		btnShare.SetActive(true);
		btnBack.SetActive(true);
		btnStart.SetActive(true);
		btnRandom.SetActive(true);
		
		MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(false);
	}
}
