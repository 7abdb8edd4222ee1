using UnityEngine;

/// <summary>
/// Quits on any frame the back button reports pressed, with no confirmation.
/// </summary>
public class ApplicationQuitFromBackBtn : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
		if( InputHelper.IsPressedBackButton )
		{
			Application.Quit();
		}
	}
}
