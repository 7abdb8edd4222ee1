/*
 * A pooled pickup that plays an intro animation and sound when placed. It removes itself after
 * lifeTime with an outro animation, or at once when a ball touches it. On pickup it plays its
 * sounds, blocks new items through ItemObjectManager, runs the subclass effect hook and notifies
 * CoolbombObjectManager. Subclasses add visuals and effects through OnPlay, OnStop and OnPlayItem.
 */
using UnityEngine;
using System.Collections;

public class ItemObject : MonoBehaviourObject 
{
	#region Variables
	[SerializeField]
	private Animation animObject;

	[SerializeField]
	private AudioClip audioIn;

	[SerializeField]
	private AudioClip audioOut;

	[SerializeField]
	private AudioClip[] audioPlayItems;

	[SerializeField]
	private float lifeTime = 4.0f;

	/// <summary>
	/// Seconds after a pickup during which ItemObjectManager spawns no new wall items.
	/// </summary>
	[SerializeField]
	private float cannotPlayItemTime = 4.0f;

	[SerializeField]
	private string animInName = string.Empty;
	
	[SerializeField]
	private string animOutName = string.Empty;

	#endregion

	#region Unity base methods
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag(CommonDefine.TAG_BALL))
		{
			BallObject ballObject = other.GetComponentInParent<BallObject>();

			if (ballObject)
			{
				PlayItem(ballObject);
			}

			// The item is removed on any ball-tagged contact, even when no BallObject is found in
			// the parent chain.
			Stop();
		}
	}
	#endregion
	#region Public methods
	public void Play(Vector3 position)
	{
		SetActive(true);

		_position = position;
		
		animObject.Stop();
		animObject.Play(animInName);

		AudioManager.Instance.PlayAudioClip(audioIn);

		// Cancels a previous life timer on a reused pool object, so an old WaitAndStop cannot end
		// this new placement.
		StopAllCoroutines();

		// A lifeTime of zero or less keeps the item until a ball takes it or Stop is called.
		if (lifeTime > 0.0f)
		{
			StartCoroutine(WaitAndStop());
		}

		OnPlay();
	}

	public void Stop()
	{
		// The subclass hook runs before coroutines stop and the object is deactivated.
		OnStop();

		StopAllCoroutines();
		
		SetActive(false);
	}

	#endregion

	#region Extend methods

	private void PlayItem(BallObject ballObject)
	{
		foreach(AudioClip clip in audioPlayItems)
		{
			AudioManager.Instance.PlayAudioClip(clip);
		}

		// The block time is an absolute game time, so a pickup at 10 s with the default of 4
		// blocks spawns until 14 s.
		ItemObjectManager.Instance.SetCannotPlayItemTime(PhaseGame.Instance.CurrentTime + cannotPlayItemTime);

		OnPlayItem(ballObject);

		CoolbombObjectManager.Instance.ItemGet(_position);
	}

	/// <summary>
	/// 아이템이 놓여질 때 보여지는 Effect들.
	/// </summary>
	protected virtual void OnPlay()
	{
	}

	/// <summary>
	/// 아이템이 사라질 때 파괴되어지는 Effect들.
	/// </summary>
	protected virtual void OnStop()
	{

	}

	/// <summary>
	/// 공이 부딪혔을 때 보여지게 되는 아이템 효과들.
	/// </summary>
	/// <param name="ballObject">Ball object.</param>
	protected virtual void OnPlayItem(BallObject ballObject)
	{
	}

	#endregion

	#region Co-routine methods
	/// <summary>
	/// Waits lifeTime on the game clock, plays the outro animation, polls until it finishes, then
	/// stops.
	/// </summary>
	private IEnumerator WaitAndStop()
	{
		float endTime = PhaseGame.Instance.CurrentTime + lifeTime;

		while(true)
		{
			if (endTime <= PhaseGame.Instance.CurrentTime)
				break;

			yield return null;
		}

		animObject.Stop();
		animObject.Play(animOutName);

		AudioManager.Instance.PlayAudioClip(audioOut);

		while(true)
		{
			if (animObject.isPlaying == false)
				break;

			yield return null;
		}

		Stop();
	}
	#endregion

	#region Accessory methods
	public bool IsPlaying
	{
		get
		{
			return _activeSelf;
		}
	}

	#endregion
}
