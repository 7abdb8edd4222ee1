/*
 * Lists up to INVITE_FRIEND_MAX_COUNT friends, picked at random from the platform's invitable
 * list, as selectable slots, and sends invites for the selected ones. Slots are clones of a hidden
 * template parented under a UITable. Each starts selected, so m_vSelectedSlot begins equal to
 * m_vSlot. Slot clicks, the select-all toggle and the invite button keep the two lists, the toggle
 * and the invite button's enabled state in step. OnOut destroys the slots and clears both lists,
 * so each OnIn builds fresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelInvite : UIPopupPanel
{
	[SerializeField]
	UITable uiTable;
	[SerializeField]
	GameObject originalObject;
	[SerializeField]
	GameObject btnSelectAll;
	[SerializeField]
	GameObject btnInvite;
	[SerializeField]
	GameObject btnClose;

	/// <summary>
	/// Every spawned slot in spawn order; m_vSelectedSlot holds the subset currently selected,
	/// without duplicates.
	/// </summary>
	List<PanelInviteSlot> m_vSlot = new List<PanelInviteSlot>();
	List<PanelInviteSlot> m_vSelectedSlot = new List<PanelInviteSlot>();

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	void Awake()
	{
		UIEventListener.Get(btnInvite).onClick = OnClickFunction;
		UIEventListener.Get(btnClose).onClick = OnClickFunction;
		UIEventListener.Get(btnSelectAll).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		MonoSingletonNoCreate<PlatformManager>.Instance.eventInviteComplete += OnInviteComplete;

		// A copy, so removing picked friends leaves the platform's list untouched.
		List<InvitableFriend> vFriend = new List<InvitableFriend>(MonoSingletonNoCreate<PlatformManager>.Instance.ListInvitableFriend);

		originalObject.SetActive(false);

		for (int i = 0; i < CommonDefine.INVITE_FRIEND_MAX_COUNT; ++i)
		{
			if (vFriend.Count == 0)
			{
				break;
			}

			// This is a random pick without repeats: with 3 friends and a max of 5, three slots
			// are made and the loop ends on the empty list.
			int index = Random.Range(0, vFriend.Count);
			InvitableFriend friend = vFriend[index];
			vFriend.RemoveAt(index);

			PlaySlot(friend);
		}

		uiTable.Reposition();

		btnSelectAll.GetComponent<UIToggle>().value = true;
	}

	protected override void OnOut()
	{
		MonoSingletonNoCreate<PlatformManager>.Instance.eventInviteComplete -= OnInviteComplete;

		MonoSingleton<WWWManager>.Instance.ClearAll();

		foreach (PanelInviteSlot slot in m_vSlot)
		{
			DestroyImmediate(slot.gameObject);
		}

		m_vSelectedSlot.Clear();
		m_vSlot.Clear();
	}

	////////////////////////// private ////////////////////////////

	void PlaySlot(InvitableFriend f)
	{
		GameObject spawnObj = Instantiate(originalObject) as GameObject;
		spawnObj.SetActive(true);
		PanelInviteSlot slot = spawnObj.GetComponent<PanelInviteSlot>();
		slot.eventSelect += OnSelectSlot;
		slot.Play(f);
		
		m_vSlot.Add(slot);
		m_vSelectedSlot.Add(slot);

		Utility.SetParentSaveChildLocalTranform(uiTable.transform, spawnObj.transform);
	}

	void SelectAll()
	{
		// Cleared first, so adding every slot again makes no duplicates.
		m_vSelectedSlot.Clear();

		foreach (PanelInviteSlot slot in m_vSlot)
		{
			slot.Select(true);
			
			m_vSelectedSlot.Add(slot);
		}

		btnSelectAll.GetComponent<UIToggle>().value = true;

		btnInvite.GetComponent<UIButton>().isEnabled = true;
	}

	void DeselectAll()
	{
		m_vSelectedSlot.Clear();

		foreach (PanelInviteSlot slot in m_vSlot)
		{
			slot.Select(false);
		}

		btnSelectAll.GetComponent<UIToggle>().value = false;

		btnInvite.GetComponent<UIButton>().isEnabled = false;
	}

	void Invite()
	{
		if (m_vSelectedSlot.Count == 0)
		{
			return;
		}

		List<string> vId = new List<string>();
		foreach (PanelInviteSlot slot in m_vSelectedSlot)
		{
			vId.Add(slot.InvitableFriend.id);
		}

		MonoSingletonNoCreate<PlatformManager>.Instance.Invite(vId);
	}

	void OnSelectSlot(PanelInviteSlot slot, bool isSelect)
	{
		if (isSelect)
		{
			if (!m_vSelectedSlot.Contains(slot))
			{
				m_vSelectedSlot.Add(slot);
			}

			// The toggle turns on only when every slot is selected; any deselection turns it off.
			if (m_vSelectedSlot.Count == m_vSlot.Count)
			{
				btnSelectAll.GetComponent<UIToggle>().value = true;
			}

			btnInvite.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			if (m_vSelectedSlot.Contains(slot))
			{
				m_vSelectedSlot.Remove(slot);
			}

			btnSelectAll.GetComponent<UIToggle>().value = false;
		}

		//	초대 가능 여부
		btnInvite.GetComponent<UIButton>().isEnabled = (m_vSelectedSlot.Count > 0);
	}

	/// <summary>
	/// Closes whether or not the invite succeeded.
	/// </summary>
	void OnInviteComplete(bool isSuccess)
	{
		Out();
	}

	////////////////////////// Event ////////////////////////////

	void OnClickFunction(GameObject go)
	{
		if (go == btnInvite)
		{
			Invite();
		}
		else if(go == btnSelectAll)
		{
			UIToggle toggle = btnSelectAll.GetComponent<UIToggle>();

			// Acts on the toggle's value at click time: true selects every slot, and false clears
			// all of them.
			if (toggle.value)
			{
				SelectAll();
			}
			else
			{
				DeselectAll();
			}
		}
		else if (go == btnClose)
		{
			Out();
		}
	}
}
