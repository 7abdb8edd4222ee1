/*
 * Applies a timed speed bonus and damage bonus to a ball that enters this wall effect's trigger,
 * when the base class allows it. It then plays a sound and reports the glue effect to
 * WallEffectManager.
 */
using UnityEngine;

public class GlueEffectObject : WallEffectObjectBase 
{
    #region Variables
	[SerializeField]
	private AudioClip audioTriggerBall;
	#endregion

    #region Unity base methods
    private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider != null && collider.CompareTag(CommonDefine.TAG_BALL))
		{
			BallObject ballObject = collider.GetComponentInParent<BallObject>();

			if (ballObject != null && IsPlayEffect(ballObject))
			{
				// Both bonuses use WALL_EFFECT_GLUE_SPEEDBONUS_TIME as their duration.
				ballObject.SetSpeedBonus(CommonDefine.WALL_EFFECT_GLUE_SPEEDBONUS, CommonDefine.WALL_EFFECT_GLUE_SPEEDBONUS_TIME, 1f);
				ballObject.SetDamageBonus(CommonDefine.WALL_EFFECT_GLUE_DAMAGEBONUS, CommonDefine.WALL_EFFECT_GLUE_SPEEDBONUS_TIME);

				AudioManager.Instance.PlayAudioClip(audioTriggerBall);

				WallEffectManager.Instance.PlayedEffect(CommonDefine.WALLEFFECTTYPE.GLUE);
			}
		}
	}
	#endregion
}
