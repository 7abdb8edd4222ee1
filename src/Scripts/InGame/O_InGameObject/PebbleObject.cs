/*
 * Pooled pebble hurdle. Play puts it at startPos, restores its hit points and moves it to
 * targetPos over moveTime of game time. Each collision with a ball costs one hit point: a small
 * effect plays until the hit points reach zero, and then it breaks and deactivates.
 */
using UnityEngine;
using System.Collections;

///
/// Pebble hurdle: flies to its place, breaks after the ball hits it
///
public class PebbleObject : MonoBehaviourObject
{
	#region Variables
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	[SerializeField]
	private int hp = 2;

	[SerializeField]
	private float moveTime = 0.3f;

	private int m_hp;
	#endregion

	#region Unity base methods
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider != null && collision.collider.CompareTag(CommonDefine.TAG_BALL))
		{
			HitBall();
		}
	}
	#endregion

	#region Public methods
	public void Play(int index, Vector2 startPos, Vector2 targetPos)
	{
		SetActive(true);

		_position = startPos;
		m_hp = hp;

		// Later pebbles are drawn over the earlier ones
		spriteRenderer.sortingOrder = index;

		// Ends any move still running from an earlier use of this pooled object.
		StopAllCoroutines();
		StartCoroutine(UpdateMove(startPos, targetPos));
	}

	public void Stop()
	{
		StopAllCoroutines();

		SetActive(false);
	}
	#endregion

	#region Extended methods
	private void HitBall()
	{
		m_hp--;

		// With hp 2, the first hit leaves 1 and plays the small effect. The second hit leaves 0,
		// plays the break effect and stops the pebble.
		if (m_hp > 0)
		{
			CoolbombObjectManager.Instance.PebbleSmallDestroy(_position);
			return;
		}

		CoolbombObjectManager.Instance.PebbleDestroy(_position);

		Stop();
	}
	#endregion

	#region Co-routines
	private IEnumerator UpdateMove(Vector2 startPos, Vector2 targetPos)
	{
		// Timed on PhaseGame's CurrentTime, so the move only advances as that clock does.
		float startTime = PhaseGame.Instance.CurrentTime;

		while (true)
		{
			// A moveTime of zero or less jumps straight to the target and avoids dividing by zero.
			float dur01 = moveTime > 0.0f ? Mathf.Clamp01((PhaseGame.Instance.CurrentTime - startTime) / moveTime) : 1.0f;

			_position = Vector2.Lerp(startPos, targetPos, dur01);

			if (dur01 >= 1.0f)
				break;

			yield return null;
		}
	}
	#endregion
}
