/*
 * Plays a camera shake animation when CommonDefine enables camera shake, and does nothing if no
 * animator or animation name is set.
 */
using UnityEngine;

public class GameCamera : MonoSingleton<GameCamera>
{
    [SerializeField]
    private Animator animatorObject = null;
    [SerializeField]
    private string shakeAnimation = string.Empty;

    public void Shake()
    {
	    if(CommonDefine.IS_SHOW_CAMERA_SHAKE)
		{
            PlayAnimation(shakeAnimation);
		}
    }

    private void PlayAnimation(string animationName)
    {
        if (this.animatorObject == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(animationName))
        {
            return;
        }

        // Plays the named animation forward on the serialized animator.
        ActiveAnimation.Play(animatorObject, animationName, AnimationOrTween.Direction.Forward);
    }
}
