using UnityEngine;
using System.Collections;

///
/// Shows where the last missed judgment of a lost ball was
///
public class LastJudgmentViewer : MonoBehaviourObject
{
	#region Variables
	[SerializeField]
	private GameObject objView;

	[SerializeField]
	private TextMesh textJudgment;
	#endregion

	#region Public methods
	public void EnterGame()
	{
		SetActive(true);

		Clear();
	}

	public void LeaveGame()
	{
		Clear();

		SetActive(false);
	}

	public void Clear()
	{
		StopAllCoroutines();

		objView.SetActive(false);
	}

	public void Play(BallObject ballObject, float viewTime)
	{
		if (ballObject.LastJudgmentInfo.Last == null || !_activeSelf)
			return;

		BallObject.JudgmentInfo info = ballObject.LastJudgmentInfo.Last.Value;

		objView.SetActive(true);
		objView.transform.position = info.position;
		textJudgment.text = info.judgment.ToString().Replace('_', ' ');

		StopAllCoroutines();
		StartCoroutine(WaitAndHide(viewTime));
	}
	#endregion

	#region Co-routines
	// Real time: the game may be stopped (game over) while it shows
	private IEnumerator WaitAndHide(float viewTime)
	{
		yield return new WaitForSecondsRealtime(viewTime);

		objView.SetActive(false);
	}
	#endregion
}
