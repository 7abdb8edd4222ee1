/*
 * Closes a popup panel and optional sub panels delayTime after the back button is pressed. The
 * panel must have focus and no popup input blocker may be up. The panel defaults to one on this
 * object, then to one in its parents. A time of zero means no close is pending, and each new press
 * restarts the delay.
 */
using UnityEngine;


	public class UIPopupPanelOutFromBackButton : MonoBehaviour 
	{
		public UIPopupPanel outPopupPanel;
		public UIPopupPanel[] outSubPopupPanel; 

		public float delayTime;
		public bool isFirstOut;
		
		float m_fOutTime;
		
		void Start()
		{
			if( outPopupPanel == null )
			{
				outPopupPanel = GetComponent< UIPopupPanel >();
			}
			
			if( outPopupPanel == null )
			{
				outPopupPanel = NGUITools.FindInParents< UIPopupPanel >( gameObject );
			}
		}
		
		void Update()
		{
			if( outPopupPanel != null && !UIPopupPanelManager.IsActiveInputDefence )
			{
				if( InputHelper.IsPressedBackButton && outPopupPanel.IsFocus )
				{
					m_fOutTime = TimeHelper.time + delayTime;
				}
			}
			
			if( m_fOutTime > 0 && TimeHelper.time >= m_fOutTime )
			{
				DoOut();
			}
		}
		
		void DoOut()
		{
			if( outPopupPanel != null )
			{
				outPopupPanel.Out(isFirstOut);
			}
			
			foreach( UIPopupPanel subPanel in outSubPopupPanel )
			{
				if( subPanel != null )
				{
					subPanel.Out();
				}
			}
            
			m_fOutTime = 0;
		}
}
