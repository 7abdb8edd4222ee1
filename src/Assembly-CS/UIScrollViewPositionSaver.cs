/*
 * Stores a scroll view's local position in a helper component added on demand to its object, and
 * later moves the view back there. LoadPosition does nothing if nothing was saved. It stops spring
 * motion and then moves by the difference between the saved and current positions.
 */
using UnityEngine;


public class UIScrollViewPositionSaver : MonoBehaviour 
{
	public Vector3 SavePos{ get; set; }
	
	public static void SavePosition( UIScrollView uiScrollView )
	{
		UIScrollViewPositionSaver savePosComp = uiScrollView.GetComponent<UIScrollViewPositionSaver>();
		if( savePosComp == null )
		{
			savePosComp = uiScrollView.gameObject.AddComponent<UIScrollViewPositionSaver>();
		}
		savePosComp.SavePos = uiScrollView.transform.localPosition;
	}
	
	public static void LoadPosition( UIScrollView uiScrollView )
	{
		UIScrollViewPositionSaver savePosComp = uiScrollView.GetComponent<UIScrollViewPositionSaver>();
		if( savePosComp == null )
			return;
		
		uiScrollView.DisableSpring();
		uiScrollView.MoveRelative( savePosComp.SavePos - uiScrollView.transform.localPosition );
	}
	
}
