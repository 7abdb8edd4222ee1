/*
 * Closes a popup panel and its listed sub panels delayTime after NGUI sends OnClick to this
 * object. Only the main panel receives isFirstOut. With no panel assigned, Start searches the
 * parents. A time of zero means nothing is pending, and DoOut resets it.
 */
using UnityEngine;


	[AddComponentMenu( "CustomUtil/UI/PopupPanel Out From Button" )]
	public class UIPopupPanelOutFromButton : MonoBehaviour 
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
				outPopupPanel = NGUITools.FindInParents< UIPopupPanel >( gameObject );
				m_fOutTime = 0;
			}
		}
		
		void Update()
		{
			if( m_fOutTime > 0 && TimeHelper.time >= m_fOutTime )
			{
				DoOut();
			}
		}
		
		void OnClick()
		{
			m_fOutTime = TimeHelper.time + delayTime;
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
