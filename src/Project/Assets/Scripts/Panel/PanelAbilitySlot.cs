/*
 * Displays one played bonus skill: an icon and value colour picked by skill type, a formatted
 * value, a per-second countdown of remaining time, and an extend button. Play stores the skill
 * that the countdown and the click use. Clicks go out through eventExtend, and the gem indicator
 * follows gem changes while the slot is enabled.
 */
using UnityEngine;
using System;
using System.Collections;

public class PanelAbilitySlot : MonoBehaviourObject
{
	[SerializeField] UITexture texIcon = null;
	[SerializeField] Texture2D[] iconTextures = null;

	[SerializeField] UILabel labelValue = null;
	[SerializeField] Color[] colorValues = null;

	[SerializeField] UILabel labelRemainTime = null;

	[SerializeField] UILabel labelExtendGem = null;
	[SerializeField] GameObject objExtendPossible = null;
	[SerializeField] GameObject btnExtend = null;

	public Action<AccountManager.PlayedBallCollectionBonusSkill> eventExtend;

	AccountManager.PlayedBallCollectionBonusSkill m_playedSkill;

	void Awake()
	{
		UIEventListener.Get(btnExtend).onClick = OnClickFunction;
	}

	void OnEnable()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem += OnChangeGem;
	}

	void OnDisable()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeGem -= OnChangeGem;
	}

	public void Play(AccountManager.PlayedBallCollectionBonusSkill playedSkill)
	{
		SetActive(true);

		m_playedSkill = playedSkill;

		// iconTextures and colorValues are indexed by the enum's integer value, so both arrays
		// need an entry for every skill type.
		texIcon.mainTexture = iconTextures[(int)playedSkill.skillType];

		switch (playedSkill.skillType)
		{
		case CommonDefine.BALLCOLLECTIONSKILLTYPE.JUDGMENTNORMALPLUS:
		case CommonDefine.BALLCOLLECTIONSKILLTYPE.JUDGMENTPERFECTPLUS:
		case CommonDefine.BALLCOLLECTIONSKILLTYPE.BALLDAMAGEPLUS:
			labelValue.text = "+" + (int)playedSkill.value;
			break;
		case CommonDefine.BALLCOLLECTIONSKILLTYPE.ITEMRATEPLUS:
			// Rate values are fractions: 0.15 shows as +15%, and the int cast drops any remainder.
			labelValue.text = "+" + (int)(playedSkill.value * 100) + "%";
			break;
		}
		labelValue.color = colorValues[(int)playedSkill.skillType];

		labelExtendGem.text = CommonDefine.GEM_COLLECTION_EXTEND_TIME.ToString();

		btnExtend.SetActive(playedSkill.IsExtendPossible);

		// Stops a countdown left from an earlier Play, so only one coroutine updates the label.
		StopAllCoroutines();
		StartCoroutine(UpdateRemainTime());

		UpdateGem();
	}

	public void Stop()
	{
		SetActive(false);
	}

	void UpdateGem()
	{
		objExtendPossible.SetActive(MonoSingletonNoCreate<AccountManager>.Instance.Gem >= CommonDefine.GEM_COLLECTION_EXTEND_TIME);
	}

	void OnChangeGem(bool isSet)
	{
		UpdateGem();
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnExtend)
		{
			Utility.SafeInvoke(eventExtend, m_playedSkill);
		}
	}

	IEnumerator UpdateRemainTime()
	{
		while (true)
		{
			TimeSpan span = TimeSpan.FromSeconds(m_playedSkill.RemainTime);
			// Example: 125 seconds left gives 2 minutes and 5 seconds.
			labelRemainTime.text = Localization.Format("Min:Sec", (int)span.TotalMinutes, span.Seconds);
			// At zero the account is asked to refresh its bonus skills and the countdown ends.
			if (span.TotalSeconds == 0)
			{
				MonoSingletonNoCreate<AccountManager>.Instance.UpdateBallCollectionBonusSkill();
				break;
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
}
