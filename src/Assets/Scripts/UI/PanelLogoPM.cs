/*
 * Plays the logo animation on entry and closes the panel once it stops playing.
 */
using UnityEngine;

public class PanelLogoPM : UIPopupPanel
{
	[SerializeField]
	Animation anim;

	////////////////////////// MonoBehaviour, UIPopupPanel ////////////////////////////

	protected override void OnIn(bool isFirstCall)
	{
		anim.Play();
	}

	void Update()
	{
		if (!anim.isPlaying)
		{
			Out();
		}
	}
}
