/*
 * Once at start, stretches the widget's height by how far the screen's height-to-width ratio
 * differs from the default layout. With the 640 by 960 default, a 1080 by 2160 screen gives 2
 * against 1.5, so a height of 300 becomes 400. With widthBase off, the width is scaled by the
 * inverse ratio.
 */
using UnityEngine;


	[RequireComponent( typeof( UIWidget ) )]
	public class UIWidgetAutoScreenScaling : MonoBehaviour 
	{
		[SerializeField]
		int defaultWidth     = 640;
		[SerializeField]
		int defaultHeight    = 960;
		
		[SerializeField]
		bool    widthBase    = true;
		
		void Start()
		{
			UIWidget widget = GetComponent<UIWidget>();
			
			float defaultAspectRatio = (float)defaultHeight / (float)defaultWidth;
			float deviceAspectRatio  = (float)Screen.height / (float)Screen.width;


			
			if( widthBase )
			{
				widget.height = (int)((float)widget.height * ( deviceAspectRatio / defaultAspectRatio ));
			}
			else
			{
				widget.width = (int)((float)widget.width * ( defaultAspectRatio / deviceAspectRatio ));
			}
			
		}
		
	}
