/*
 * Shows the account's played ball-collection bonus skills in a fixed row of slots and hides the
 * unused ones. While shown, it refills every slot on each change to that list. A slot's extend
 * request goes to the account, or to the gem shop when gems are short.
 */
using UnityEngine;

public class PanelAbility : UIPopupPanel
{
	[SerializeField] PanelAbilitySlot[] panelAbilitySlots = null;
	[SerializeField] GameObject btnClose = null;

	void Awake()
	{
		UIEventListener.Get(btnClose).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		UpdateAlilitySlot();

		// Unsubscribed in OnOut, so the slots only refresh while the panel is shown.
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangePlayedBallCollectionBonusSkill += OnChangePlayedBallCollectionBonusSkill;
	}

	protected override void OnOut()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangePlayedBallCollectionBonusSkill -= OnChangePlayedBallCollectionBonusSkill;
	}

	void UpdateAlilitySlot()
	{
		System.Collections.Generic.List<AccountManager.PlayedBallCollectionBonusSkill> list = MonoSingletonNoCreate<AccountManager>.Instance.PlayedBallCollectionBonusSkillList;
		int listCount = list.Count;
		int slotCount = panelAbilitySlots.Length;
		// Example: 3 skills and 5 slots fill slots 0 to 2 and stop slots 3 and 4; skills beyond
		// the slot count are not shown.
		for (int i = 0; i < slotCount; i++)
		{
			if (i < listCount)
			{
				panelAbilitySlots[i].Play(list[i]);
				panelAbilitySlots[i].eventExtend = OnExtendTime;
			}
			else
			{
				panelAbilitySlots[i].Stop();
			}
		}
	}

	void OnExtendTime(AccountManager.PlayedBallCollectionBonusSkill playedSkill)
	{
		if (MonoSingletonNoCreate<AccountManager>.Instance.Gem < CommonDefine.GEM_COLLECTION_EXTEND_TIME)
		{
			MonoSingletonNoCreate<ShopManager>.Instance.ShowGemShop();
			return;
		}

		MonoSingletonNoCreate<AccountManager>.Instance.ExtendBallCollectionBonusSkillTime(playedSkill);
	}

	void OnChangePlayedBallCollectionBonusSkill(AccountManager.PlayedBallCollectionBonusSkill bonusSkill)
	{
		UpdateAlilitySlot();
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnClose)
		{
			Out();
		}
	}
}
