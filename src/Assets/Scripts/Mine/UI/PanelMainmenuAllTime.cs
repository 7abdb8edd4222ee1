/*
 * All-time ranking page that rebuilds a grid of user slots from the platform's user list each time
 * it is updated. It also refreshes the player's own slot. Play shows the page and fills it; Stop
 * destroys the slots and hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMainmenuAllTime : MonoBehaviourObject
{
	#region Serialize
	[SerializeField] private UIGrid uiGrid;
	[SerializeField]private GameObject originalSlot;
	[SerializeField]private SlotUserInfo mySlotUserInfo;
	#endregion
	
	#region Member
	private List<SlotUserInfo> m_vSlotUserInfo = new List<SlotUserInfo>();
	#endregion

	#region Main
	#region Public Function
	public void Play()
	{
		SetActive(true);
		originalSlot.SetActive(false);
		UpdateInfo();
	}

	public void Stop()
	{
		ClearSlot();
		SetActive(false);
	}
	#endregion

	#region Private Function
	/// <summary>
	/// DestroyImmediate removes the old slots before the grid is repositioned in the same frame.
	/// </summary>
	void ClearSlot()
	{
		foreach (SlotUserInfo slot in m_vSlotUserInfo)
		{
			slot.Stop();
			DestroyImmediate(slot.gameObject);
		}
		m_vSlotUserInfo.Clear();
	}

	public void UpdateInfo()
	{
		mySlotUserInfo.Play(MonoSingletonNoCreate<PlatformManager>.Instance.MyGameUserInfo, false);
		PlayRank();
	}
	
	void PlayRank()
	{
		ClearSlot();

		List<GameUserInfo> vInfo = MonoSingletonNoCreate<PlatformManager>.Instance.ListGameUserInfo;
		int infoLength = vInfo.Count;
		for(int i=0;i<infoLength;++i)
		{
			// Users without an all-time rank get no slot.
			if(!vInfo[i].allTimeRankAvailable) continue;

			GameObject newObj = (GameObject)GameObject.Instantiate(originalSlot);
			SlotUserInfo newSlot = newObj.GetComponent<SlotUserInfo>();
			newSlot.Play(vInfo[i], false);
			Utility.SetParentSaveChildLocalTranform(uiGrid.transform, newObj.transform);
			// Zero-padded rank as the object name, for example rank 7 becomes "0007", so a grid
			// sorted by name lists slots in rank order.
			newObj.name = string.Format("{0:0000}", vInfo[i].allTimeRank);
			m_vSlotUserInfo.Add(newSlot);
		}
		uiGrid.Reposition();
	}
	#endregion
	#endregion
}
