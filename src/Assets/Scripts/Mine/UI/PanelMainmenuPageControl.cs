/*
 * Page indicator that turns on the marker for the current page and the off marker for every other
 * page.
 */
using UnityEngine;

public class PanelMainmenuPageControl : MonoBehaviourObject
{
	#region Serialize
	[SerializeField] private GameObject[] objPageOn;
	[SerializeField] private GameObject[] objPageOff;
	#endregion

	#region Main
	#region Public Function
	public void Play()
	{
		SetActive(true);
	}
	#endregion

	#region Private Function
	/// <summary>
	/// objPageOff must have at least as many entries as objPageOn. An index outside the range turns
	/// every page to its off state.
	/// </summary>
	public void SetPage(int pageIdx)
	{
		int pageCount = objPageOn.Length;
		for(int i=0;i<pageCount;++i)
		{
			objPageOn[i].SetActive(i == pageIdx);
			objPageOff[i].SetActive(i != pageIdx);
		}
	}

	public void Stop()
	{
		SetActive(false);
	}

	#endregion
	#endregion
}
