/*
 * Shows the player's gem count and plays a get or spend effect when it changes, with an optional
 * add button that opens the gem shop. m_lastGem keeps the previous count so each change can be
 * compared. OnIn sets it without effects, and changes flagged isFromSet skip effects too.
 * SaveCurrentSetData and LoadLastSetData keep one saved add-button setting, and each save
 * overwrites the last.
 */
using UnityEngine;

public class PanelGems : UIPopupPanel
{
	[SerializeField]
	Animator animObject;
	[SerializeField]
	string animDefaultName = string.Empty;
	[SerializeField]
	string animSpendName = string.Empty;
	[SerializeField]
	ParticleSystem[] particleGets;
	[SerializeField]
	UILabel labelGem;
	[SerializeField]
	GameObject btnAdd;
	[SerializeField]
	AudioClip audioGet;
	[SerializeField]
	AudioClip audioSpend;

	/// <summary>
	/// Count from the last UpdateGem call; it is the baseline for choosing get or spend.
	/// </summary>
	int m_lastGem;

	bool m_isShowAddBtn;
	bool m_saveShowAddBtn;

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	void Awake()
	{
		UIEventListener.Get(btnAdd).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem += OnChangeGem;

		PlayAnimation(animDefaultName);

		Utility.Stop(particleGets);

		UpdateGem(false);
	}

	protected override void OnOut()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem -= OnChangeGem;
	}

	////////////////////////// private ////////////////////////////

	void UpdateGem(bool isChange)	//	animaion 플레이 여부
	{
		int gem = MonoSingletonNoCreate<AccountManager>.Instance.Gem;
		labelGem.text = Localization.Format("Number", gem);

		if (isChange)
		{
			// Going from 10 to 15 plays get, from 15 to 12 plays spend, and an equal count plays
			// nothing.
			if (gem > m_lastGem)
			{
				PlayGet();
			}
			else if (gem < m_lastGem)
			{
				PlaySpend();
			}
		}

		m_lastGem = gem;
	}

	void PlayGet()
	{
		PlayAnimation(animSpendName);

		ParticlePlayer.PlayUnscaleTime(particleGets);

		MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioGet);
	}

	void PlaySpend()
	{
		PlayAnimation(animSpendName);

		MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioSpend);
	}

	void PlayAnimation(string name)
	{
		ActiveAnimation.Play(animObject, name, AnimationOrTween.Direction.Forward,
			AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
	}

	////////////////////////// public ////////////////////////////

	public void SetData(bool isShowAddBtn)
	{
		btnAdd.SetActive(isShowAddBtn);

		m_isShowAddBtn = isShowAddBtn;
	}

	public void SaveCurrentSetData()
	{
		m_saveShowAddBtn = m_isShowAddBtn;
	}

	public void LoadLastSetData()
	{
		SetData(m_saveShowAddBtn);
	}

	void OnChangeGem(bool isFromSet)
	{
		// A value set outright only updates the label; other changes also play an effect.
		UpdateGem(!isFromSet);
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnAdd)
		{
			MonoSingletonNoCreate<ShopManager>.Instance.ShowGemShop();
		}
	}
}
