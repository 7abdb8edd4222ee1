/*
 * One friend row in the invite list: it shows the name, loads the picture asynchronously into
 * texFriend and tracks a selected flag. A click flips the flag and reports it through eventSelect.
 * Select sets the flag and the toggle without raising the event, which lets select-all change
 * every slot without callbacks.
 */
using UnityEngine;
using System;

public class PanelInviteSlot : MonoBehaviour
{
	[SerializeField]
	UITexture texFriend;
	[SerializeField]
	UILabel labelName;
	[SerializeField]
	GameObject btnSelect;

	public Action<PanelInviteSlot, bool> eventSelect;

	InvitableFriend m_invitableFriend;
	bool m_isSelect;

	public bool IsSelect
	{
		get { return m_isSelect; }
	}

	public InvitableFriend InvitableFriend
	{
		get { return m_invitableFriend; }
	}

	////////////////////////// MonoBehaviour ////////////////////////////

	void Awake()
	{
		UIEventListener.Get(btnSelect).onClick = OnClickFunction;
	}

	////////////////////////// public ////////////////////////////

	public void Play(InvitableFriend friend)
	{
		labelName.text = friend.name;

		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(friend.pictureUrl, OnPictureLoad, 1);

		//	initialize
		btnSelect.GetComponent<UIToggle>().value = true;
		m_isSelect = true;

		m_invitableFriend = friend;
	}

	public void Select(bool isSelect)
	{
		btnSelect.GetComponent<UIToggle>().value = isSelect;
		m_isSelect = isSelect;
	}

	////////////////////////// private ////////////////////////////

	void OnPictureLoad(WWWManager.WWWObject wwwObject)
	{
		texFriend.mainTexture = wwwObject.www.texture;
	}

	///////////////////////// event /////////////////////////////

	void OnClickFunction(GameObject go)
	{
		if (go == btnSelect)
		{
			m_isSelect = !m_isSelect;
			Utility.SafeInvoke(eventSelect, this, m_isSelect);
		}
	}
}
