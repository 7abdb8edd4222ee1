/*
 * Detects 2D collisions with objects tagged as balls and reports the first contact point to the
 * CoolbombObjectManager as an edge hit.
 */
using UnityEngine;

public class BackGroundEdge : MonoBehaviour
{
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider != null && collision.collider.CompareTag(CommonDefine.TAG_BALL))
		{
			HitBall(collision.contacts[0].point);
		}
	}

	private void HitBall(Vector2 position)
	{
		MonoSingletonNoCreate<CoolbombObjectManager>.Instance.EdgeHit(position);
	}
}
