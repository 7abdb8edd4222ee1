using UnityEngine;

///
/// Wall that closes the stage above each boss wall
///
public class LastWallObject : MonoBehaviourObject
{
	[SerializeField]
	private Animation animObject;
	[SerializeField]
	private string animNameDefault = string.Empty;
	[SerializeField]
	private string animNameStop = string.Empty;
	[SerializeField]
	private float stopAnimTime = 1.0f;
	[SerializeField]
	private TextMesh textStage;

	public void Play(Vector3 position, int lastWallIdx)
	{
		SetActive(true);

		_position = position;

		textStage.text = (lastWallIdx + 1).ToString();

		animObject.Stop();
		animObject.Play(animNameDefault);
	}

	public void Stop()
	{
		SetActive(false);
	}

	// Opening animation after its boss wall is destroyed
	public void PlayStopAnim()
	{
		animObject.Stop();
		animObject.Play(animNameStop);
	}

	public float StopAnimTime
	{
		get { return stopAnimTime; }
	}
}
