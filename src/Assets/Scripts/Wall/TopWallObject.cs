/*
 * Trigger at the top of the stage. When a ball collider enters while its ball moves up and is not
 * attached, the trigger tells the ball, plays a hit effect at the ball's position and raises
 * eventHitBall.
 */
using UnityEngine;
using System;

///
/// Top of the stage: sends back the ball that reaches it
///
public class TopWallObject : MonoBehaviourObject
{
	public Action eventHitBall;

	#region Event Handler
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag(CommonDefine.TAG_BALL))
		{
			// The tagged collider may sit on a child object, so the BallObject is looked up
			// through the parents.
			BallObject ballObject = other.gameObject.GetComponentInParent<BallObject>();

			if (ballObject != null && ballObject.IsUpDirection && !ballObject.IsAttachedObject)
				HitBall(ballObject);
		}
	}
	#endregion

	private void HitBall(BallObject ballObject)
	{
		ballObject.HitTopWall();

		CoolbombObjectManager.Instance.TopWallHit(ballObject._position);

		Utility.SafeInvoke(eventHitBall);
	}
}
