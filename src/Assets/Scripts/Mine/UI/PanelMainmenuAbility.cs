/*
 * Small ability area of the main menu that shows either the ball upgrade level and the
 * soonest-expiring collection bonus skill, or a gem panel. Account events for level and skill
 * changes are subscribed only while the object is enabled. The skill countdown refreshes itself
 * once per second through a coroutine. The time-extend button is passed out through
 * eventTimeExtend, and the required-ball button opens its own popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelMainmenuAbility : MonoBehaviourObject
{
	[SerializeField] private UIWidget widget;
	[SerializeField] private GameObject abilityObject;
	[SerializeField] private UILabel labelUpgradeLevel;
	[SerializeField] private GameObject skillRemainTimeObject;
	[SerializeField] private UITexture texIcon;
	[SerializeField] private Texture2D[] iconTextures;
	[SerializeField] private UILabel labelTime;
	[SerializeField] private GameObject btnRequired;
	[SerializeField] private GameObject btnTimeExtend;

	private void Awake()
	{
		UIEventListener.Get(btnRequired).onClick = OnClickFunction;
		UIEventListener.Get(btnTimeExtend).onClick = OnClickFunction;
	}

	void OnEnable()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBallUpgradeLevel += OnChangeBallUpgradeLevel;
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangePlayedBallCollectionBonusSkill += OnChangePlayedBallCollectionBonusSkill;
	}

	void OnDisable()
	{
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangeBallUpgradeLevel -= OnChangeBallUpgradeLevel;
		MonoSingletonNoCreate<AccountManager>.Instance.eventChangePlayedBallCollectionBonusSkill -= OnChangePlayedBallCollectionBonusSkill;
	}

	public void Play()
	{
	}

	/// <summary>
	/// Opens the gem panel at the current popup depth and hides the ability content. PlayAbility
	/// reverses both steps.
	/// </summary>
	public void PlayGem()
	{
		PanelGems2 panelGem = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();
		panelGem.SetData(false);
		panelGem.In(UIPopupPanelManager.CurrentLevelDepth);

		abilityObject.SetActive(false);
		Show(true);
	}

	public void PlayAbility()
	{
		PanelGems2 panelGem = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelGems2>();
		panelGem.Out();

		abilityObject.SetActive(true);
		UpdateUpgrade();
		UpdateSkill();
		Show(true);
	}

	/// <summary>
	/// Hides by alpha only, so the GameObject stays active and its event subscriptions and
	/// countdown coroutine keep running.
	/// </summary>
	public void Show(bool isShow)
	{
		widget.alpha = isShow ? 1.0f : 0f;
	}

	private void UpdateUpgrade()
	{
		labelUpgradeLevel.text = Localization.Format("Lv.Num", MonoSingletonNoCreate<AccountManager>.Instance.BallUpgradeLevel);
	}

	private void UpdateSkill()
	{
		List<AccountManager.PlayedBallCollectionBonusSkill> skillList = MonoSingletonNoCreate<AccountManager>.Instance.PlayedBallCollectionBonusSkillList;
		AccountManager.PlayedBallCollectionBonusSkill selectSkill = null;
		// Keeps the skill with the smallest RemainTime; with 90 and 30 seconds left, the 30-second
		// skill is shown. An empty list leaves selectSkill null and hides the timer.
		foreach (AccountManager.PlayedBallCollectionBonusSkill skill in skillList)
		{
			if(selectSkill == null || selectSkill.RemainTime > skill.RemainTime)
			{
				selectSkill = skill;
			}
		}

		if(selectSkill == null)
		{
			skillRemainTimeObject.SetActive(false);
		}
		else
		{
			skillRemainTimeObject.SetActive(true);
			TimeSpan ts = TimeSpan.FromSeconds(selectSkill.RemainTime);
			// iconTextures needs an entry for each skillType value, indexed by its integer value.
			texIcon.mainTexture = iconTextures[(int)selectSkill.skillType];
			// Minutes come from the whole span, so 90 seconds shows 1 minute and 30 seconds, and
			// 3700 seconds shows 61 minutes and 40 seconds.
			labelTime.text = Localization.Format("Min:Sec", (int)ts.TotalMinutes, ts.Seconds);
			// At zero no timer is restarted. The account manager is asked to update its bonus
			// skills instead.
			if(ts.TotalSeconds == 0)
			{
				MonoSingletonNoCreate<AccountManager>.Instance.UpdateBallCollectionBonusSkill();
			}
			else
			{
				// Stopping first keeps a single one-second timer even when change events also call
				// UpdateSkill.
				StopAllCoroutines();
				StartCoroutine(WaitAndUpdateSkill(1.0f));
			}
		}
	}

	private void OpenRequiredBall()
	{
		PanelRequiredBall panel = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelRequiredBall>();
		UIPopupPanelManager.PlayPopup(panel);
	}

	private void OnChangeBallUpgradeLevel()
	{
		UpdateUpgrade();
	}

	private void OnChangePlayedBallCollectionBonusSkill(AccountManager.PlayedBallCollectionBonusSkill bonusSkill)
	{
		UpdateSkill();
	}
	
	private void OnClickFunction(GameObject go)
	{
		if(btnTimeExtend == go)
		{
			if(eventTimeExtend != null) eventTimeExtend();
		}
		else if(btnRequired == go)
		{
			OpenRequiredBall();
		}
	}

	IEnumerator WaitAndUpdateSkill(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		UpdateSkill();
	}
	
	#region Event Function
	public System.Action eventTimeExtend;
	#endregion
}
