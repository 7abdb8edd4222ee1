/*
 * Shows the account's coin count in a popup panel. When the count rises or falls, it plays an
 * animation and a sound, plus optional particles. OnIn subscribes to the account's coin-change
 * event and OnOut unsubscribes, so updates arrive only while the panel is in. m_lastCoin keeps the
 * previous count so each update can tell a gain from a spend. PauseUpdate freezes the label, and
 * ResumeUpdate refreshes it and plays the effect for the net change built up meanwhile. SetData,
 * SaveCurrentSetData and LoadLastSetData let a caller switch the add button and gain effect, then
 * put the saved pair back.
 */
using UnityEngine;

public class PanelCoins : UIPopupPanel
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
	UILabel labelCoin;

	[SerializeField]
	GameObject btnAdd;

	[SerializeField]
	AudioClip audioGet;

	[SerializeField]
	AudioClip audioSpend;

	//Save
	bool m_isShowAddBtn = false;
	bool m_isShowGetEffect = false;
	int m_lastCoin = 0;

	//SaveState
	bool m_saveShowAddBtn;
	bool m_saveShowGetEffect;

	bool m_isPauseUpdate = false;

	void Awake()
	{
		UIEventListener.Get(btnAdd).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeCoin += OnChangeCoin;
		PlayAnimation(animDefaultName);
		Utility.Stop(particleGets);

		m_isPauseUpdate = false;
		// Passing false sets the label and the m_lastCoin baseline without playing a gain or spend
		// effect.
		UpdateCoin(false);
	}

	protected override void OnOut()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeCoin -= OnChangeCoin;
	}

	public void PauseUpdate()
	{
		m_isPauseUpdate = true;
	}

	public void ResumeUpdate()
	{
		m_isPauseUpdate = false;
		UpdateCoin(true);
	}

	void UpdateCoin(bool isChange)
	{
		// While paused m_lastCoin is not updated either, so ResumeUpdate compares against the
		// count from before the pause; for example, 100 before and 130 after plays the gain effect
		// once.
		if(m_isPauseUpdate)return;

		int coin = MonoSingletonNoCreate<AccountManager>.Instance.Coin;
		labelCoin.text = Localization.Format ("Number", coin);

		if(isChange)
		{
			if(coin > m_lastCoin)
			{
				PlayGet();
			}
			else if(coin < m_lastCoin)
			{
				PlaySpend();
			}
		}
		m_lastCoin = coin;
	}

	void PlayGet()
	{
		// Gains and spends both play the animSpendName animation; the particles and audioGet sound
		// are added only when m_isShowGetEffect is set.
		PlayAnimation(animSpendName);
		if(m_isShowGetEffect)
		{
			ParticlePlayer.PlayUnscaleTime(particleGets);
			MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioGet);
		}
	}

	void PlaySpend()
	{
		PlayAnimation(animSpendName);
		MonoSingletonNoCreate<AudioManager>.Instance.PlayAudioClip(audioSpend);
	}

	void PlayAnimation(string name)
	{
		ActiveAnimation.Play (
			animObject,
			name,
			AnimationOrTween.Direction.Forward,
			AnimationOrTween.EnableCondition.DoNothing,
			AnimationOrTween.DisableCondition.DoNotDisable
		);
	}

	public void SetData (bool isShowAddBtn, bool isShowGetEffect)
	{
		btnAdd.SetActive(isShowAddBtn);
		m_isShowAddBtn = isShowAddBtn;
		m_isShowGetEffect = isShowGetEffect;
	}

	public void SaveCurrentSetData()
	{
		m_saveShowAddBtn = m_isShowAddBtn;
		m_saveShowGetEffect = m_isShowGetEffect;
	}

	public void LoadLastSetData()
	{
		SetData(m_saveShowAddBtn,m_saveShowGetEffect);
	}

	void OnChangeCoin(bool isFromSet)
	{
		// Changes reported as coming from a set update the label silently; other changes are
		// compared with m_lastCoin to pick an effect.
		UpdateCoin(!isFromSet);
	}

	void OnClickFunction (GameObject go)
	{
		if(go == btnAdd)
		{
			MonoSingletonNoCreate<ShopManager>.Instance.ShowCoinShop();
		}
	}
}
