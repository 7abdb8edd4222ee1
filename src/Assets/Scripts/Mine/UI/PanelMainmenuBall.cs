/*
 * Ball collection ranking page that rebuilds a grid of collection slots from the platform's user
 * list on every update. It also refreshes the player's own collection slot. Play shows and fills
 * it; Stop destroys the slots and hides the page.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMainmenuBall : MonoBehaviourObject
{
	#region Serialize
	[SerializeField]private UIGrid uiGrid;
	[SerializeField]private GameObject originalSlot;
	[SerializeField]private SlotUserCollectionInfo mySlotUserInfo;
	#endregion
	
	#region Member
	private List<SlotUserCollectionInfo> m_vSlotUserInfo = new List<SlotUserCollectionInfo>();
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
	/// Each slot is stopped and then destroyed at once, so the grid holds no old children when
	/// PlayRank repositions it.
	/// </summary>
	void ClearSlot()
	{
		foreach(SlotUserCollectionInfo slot in m_vSlotUserInfo)
		{
			slot.Stop();
			DestroyImmediate(slot.gameObject);
		}
		m_vSlotUserInfo.Clear();
	}

	public void UpdateInfo()
	{
		mySlotUserInfo.Play(MonoSingletonNoCreate<PlatformManager>.Instance.MyGameUserInfo);
		PlayRank();
	}
	
	void PlayRank()
	{
		ClearSlot();

		List<GameUserInfo> vInfo = MonoSingletonNoCreate<PlatformManager>.Instance.ListGameUserInfo;
		int infoLength = vInfo.Count;
		for(int i=0;i<infoLength;++i)
		{
			// Only users with a collection rank get a slot.
			if(!vInfo[i].collectionRankAvailable) continue;

			GameObject newObj = (GameObject)GameObject.Instantiate(originalSlot);
			SlotUserCollectionInfo newSlot = newObj.GetComponent<SlotUserCollectionInfo>();
			newSlot.Play(vInfo[i]);
			Utility.SetParentSaveChildLocalTranform(uiGrid.transform, newObj.transform);
			// Names such as "0012" for rank 12 keep name order equal to rank order when the grid
			// sorts by name.
			newObj.name = string.Format("{0:0000}", vInfo[i].collectionRank);
			m_vSlotUserInfo.Add(newSlot);
		}
		uiGrid.Reposition();
	}
	#endregion
	#endregion
}
