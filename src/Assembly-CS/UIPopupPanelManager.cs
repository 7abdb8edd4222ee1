/*
 * Shows popup panels in stacked levels; three lists indexed by the current level hold each level's
 * main panel, its queue of waiting panel sets and every panel shown on it. Static methods use a
 * singleton that is found or created on first use. Play queues a set on the current level;
 * PlayPopup first raises the level and covers the levels below with a full-screen input blocker.
 * Each LateUpdate frees a main panel that is leaving or inactive, then shows the next queued set
 * or drops a level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIPopupPanelManager : MonoBehaviour
{
	private static UIPopupPanelManager m_instance;
	/// <summary>
	/// A new object is created if none is in the scene, and Awake is called directly so the lists
	/// exist before returning. The m_isAwake flag stops a second run when Unity calls Awake itself.
	/// </summary>
	private static UIPopupPanelManager Instance
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = FindObjectOfType( typeof( UIPopupPanelManager ) ) as UIPopupPanelManager;
				if( m_instance == null )
				{
					GameObject obj = new GameObject( "_UIPopupPanelManager" );
					m_instance = obj.AddComponent<UIPopupPanelManager>();
					m_instance.Awake();
				}
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Both are raised with the main panel each time a set is shown. eventFocusPanel also fires
	/// when a level regains focus.
	/// </summary>
	public static System.Action<UIPopupPanel> eventInMainPanel = null;
	public static System.Action<UIPopupPanel> eventFocusPanel;

	private bool m_isAwake = false;

	/// <summary>
	/// Depth span of one level; LevelToDepth puts level n at n times this value.
	/// </summary>
	public int oneLevelDepth = 100;
	private int m_iCurrentLevel = 0;
	private List< UIPopupPanel > m_currentPopup = new List< UIPopupPanel >();
	private List< Queue< UIPopupPanelSet > > m_listPopup = new List< Queue< UIPopupPanelSet > >();
	private List< LinkedList< UIPopupPanel > > m_listLevelPopups = new List< LinkedList< UIPopupPanel > >();

	private UIPopupPanel m_inputDefence;
	private UIPopupPanel m_inOutInputDefence;

	private class UIPopupPanelSet
	{
		public UIPopupPanel mainPanel;
		public UIPopupPanel[] subPanels;
		public bool isBack;
	}

	#region AWAKE

	private void Awake()
	{
		if( m_isAwake == false )
		{
			m_isAwake = true;
			m_inputDefence = MakeInputDefence( "__PopupInputDefence" );
			m_inOutInputDefence = MakeInputDefence( "__InOutInputDefence" );
			
			// Level 0 entries; the three lists always hold at least m_iCurrentLevel + 1 items, so
			// the level-indexed properties stay in range.
			m_currentPopup.Add( null );
			m_listPopup.Add( new Queue< UIPopupPanelSet >() );
			m_listLevelPopups.Add( new LinkedList< UIPopupPanel >() );
		}
	}

	#endregion

	#region UPDATE

	void LateUpdate()
	{
		UpdateCurrentLevel();
	}

	private void UpdateCurrentLevel()
	{
		if( CurrentPopupPanel != null )
		{
			// A main panel that started a first-out or was deactivated counts as finished, which
			// frees the slot for the next queued set.
			if( CurrentPopupPanel.IsFirstOut || !CurrentPopupPanel._activeSelf )
			{
				CurrentPopupPanel = null;
			}
		}
		
		if( CurrentPopupPanel == null )
		{
			if( PopupQueue.Count > 0 )
			{
				PopupPanelIn( PopupQueue.Dequeue() );
			}
			else
			{
				// At level 0 the level stays 0 and the blocker is taken out.
				LevelDown();
			}
		}

		if( !m_inOutInputDefence.IsIn && CurrentPopupPanel != null )
		{
			if( CurrentPopupPanel.IsInOrOutAnimationPlaying && 
			    ( CurrentPopupPanel.IsIn && CurrentPopupPanel.IsTouchDefenceWhileIn ||
			 	  !CurrentPopupPanel.IsIn && CurrentPopupPanel.IsTouchDefenceWhileOut ) )
			{
				// A second blocker goes one level above, over the animating panel, but only if
				// that panel asks to block touches for the current direction.
				m_inOutInputDefence.In( LevelToDepth( CurrentLevel + 1 ));
			}
		}
		if( m_inOutInputDefence.IsIn && CurrentPopupPanel != null )
		{
			if( !CurrentPopupPanel.IsInOrOutAnimationPlaying )
			{
				m_inOutInputDefence.Out();
			}
		}
	}

	#endregion

	/// <summary>
	/// Builds an inactive panel under the first UIRoot, holding a 2000 by 2000 collider widget at
	/// depth -50. While it is shown, it catches touches aimed at widgets below its depth. It uses a
	/// 2D collider when the UI camera handles 2D events.
	/// </summary>
	private UIPopupPanel MakeInputDefence( string name )
	{
		GameObject inputDefence = new GameObject( name );
		inputDefence.layer = LayerMask.NameToLayer( "UI" );

		inputDefence.AddComponent< UIPanel >();
		UIPopupPanel popupPanel = inputDefence.AddComponent< UIPopupPanel >();
		
		Utility.SetParentSaveChildLocalTranform( UIRoot.list[ 0 ].transform, inputDefence.transform );
		
		GameObject colliderObj = new GameObject( "WidgetCollider" );
		Utility.SetParentSaveChildLocalTranform( inputDefence.transform, colliderObj.transform );
		
		UICamera cam = UICamera.FindCameraForLayer( inputDefence.layer );
		if( cam != null &&
		    ( cam.eventType == UICamera.EventType.World_2D || 
		      cam.eventType == UICamera.EventType.UI_2D ) )
		{
			BoxCollider2D tempCol2D = colliderObj.AddComponent< BoxCollider2D >();
			tempCol2D.size = new Vector3( 2000f, 2000f, 1f );
		}
		else
		{
			BoxCollider tempCol = colliderObj.AddComponent< BoxCollider >();
			tempCol.size = new Vector3( 2000f, 2000f, 1f );
		}
		
		UIWidget widget = colliderObj.AddComponent< UIWidget >();	
		colliderObj.layer = LayerMask.NameToLayer( "UI" );
		widget.depth = -50;
		
		inputDefence.SetActive( false );
		
		return popupPanel;
	}


	#region POPUP
	
	// Public
	public static bool IsActiveInputDefence
	{
		get { return Instance.m_inputDefence.IsIn; }
	}

	public static int CurrentLevel
	{
		get { return Instance.m_iCurrentLevel; }
	}

	public static int CurrentLevelDepth
	{
		get { return Instance.LevelToDepth( CurrentLevel ); }
	}

	public static bool IsProcessed
	{
		get { return Instance._IsProcessed; }
	}

	public static UIPopupPanel CurrentMainPopupPanel
	{
		get { return Instance.CurrentPopupPanel; }
	}

	public static void Play( UIPopupPanel popupPanel )
	{
		Instance.PlayPopup( popupPanel, null, false );
	}

	public static void Play( UIPopupPanel popupPanel, params UIPopupPanel[] subPanels )
	{
		Instance.PlayPopup( popupPanel, subPanels, false );
	}

	public static void PlayBack( UIPopupPanel popupPanel )
	{
		Instance.PlayBackPopup( popupPanel, null );
	}

	public static void PlayBack( UIPopupPanel popupPanel, UIPopupPanel[] subPanels )
	{
		Instance.PlayBackPopup( popupPanel, subPanels );
	}

	public static void PlayPopup( UIPopupPanel popupPanel )
	{
		Instance.PlayPopup( popupPanel, null, true );
	}

	public static void PlayPopup( UIPopupPanel popupPanel, params UIPopupPanel[] subPanels )
	{
		Instance.PlayPopup( popupPanel, subPanels, true );
	}
	
	public static void PlayAdd( UIPopupPanel popupPanel )
	{
		if( popupPanel == null )
			return;
		// Adds a panel to the current level without queueing it or changing the main panel. At
		// level 1 with 3 panels already listed and oneLevelDepth 100, the depth is 100 + 10 + 2 *
		// 10 = 130.
		int popupDepth = Instance.LevelToDepth( Instance.m_iCurrentLevel, true, Instance.CurrentLevelPopups.Count - 1 );
		Instance.PopupPanelIn( popupPanel, popupDepth, false );
	}

	public static void CloseAll()
	{
		Instance.CloseAllPopup();
		// Runs the level update at once instead of waiting for LateUpdate.
		Instance.UpdateCurrentLevel();
	}

	public static int OneLevelDepth{ get{ return Instance.oneLevelDepth; } }
	
	// Private
	private void PlayPopup( UIPopupPanel popupPanel, UIPopupPanel[] subPanels, bool isLevelUp )
	{
		if( popupPanel == null )
			return;
		if( isLevelUp )
		{
			// The level is raised first, so the new set is shown or queued on the new level.
			LevelUp();
		}
		
		UIPopupPanelSet newSet = new UIPopupPanelSet();
		newSet.mainPanel = popupPanel;
		newSet.subPanels = subPanels;
		newSet.isBack = false;

		// The set is shown at once only when the slot is free and nothing is waiting. Otherwise it
		// is queued, so sets appear in call order.
		if( CurrentPopupPanel == null || CurrentPopupPanel.IsFirstOut || !CurrentPopupPanel._activeSelf )
		{
			if( PopupQueue.Count == 0 )
			{
				PopupPanelIn( newSet );
				return;
			}
		}

		PopupQueue.Enqueue( newSet );
	}

	private void PlayBackPopup( UIPopupPanel popupPanel, UIPopupPanel[] subPanels )
	{
		UIPopupPanelSet newSet = new UIPopupPanelSet();
		newSet.mainPanel = popupPanel;
		newSet.subPanels = subPanels;
		newSet.isBack = true;

		// Unlike PlayPopup, this shows at once only when the main slot is empty. A leaving main
		// panel still in the slot makes the set wait until LateUpdate clears it.
		if( CurrentPopupPanel == null && PopupQueue.Count == 0 )
		{
			PopupPanelIn( newSet );
		}
		else
		{
			PopupQueue.Enqueue( newSet );
		}
	}
	
	private void PopupPanelIn( UIPopupPanelSet panelSet )
	{
		CurrentPopupPanel = panelSet.mainPanel;

		int popupDepth = LevelToDepth( m_iCurrentLevel );
		PopupPanelIn( panelSet.mainPanel, popupDepth, panelSet.isBack );
		
		if( panelSet.subPanels != null )
		{
			int i = 0;
			foreach( UIPopupPanel subPanel in panelSet.subPanels )
			{
				if( subPanel == null )
					continue;
				// Sub panels sit above the main panel on the same level. On level 2 with
				// oneLevelDepth 100, the first non-null sub gets 200 + 10 + 0 = 210 and the next
				// gets 220. Null entries do not advance i.
				PopupPanelIn( subPanel, LevelToDepth( m_iCurrentLevel, true, i++ ), panelSet.isBack );
			}
		}

		Utility.SafeInvoke( eventInMainPanel, panelSet.mainPanel );
		Utility.SafeInvoke< UIPopupPanel >( eventFocusPanel, panelSet.mainPanel );
	}
	
	private void PopupPanelIn( UIPopupPanel panel, int depth, bool isBack )
	{
		// The level list is kept free of duplicates, so replaying a panel does not list it twice.
		if( !CurrentLevelPopups.Contains( panel ) )
		{
			CurrentLevelPopups.AddLast( panel );
		}
		// A panel that is already shown is hidden at once, so its in-animation restarts at the new
		// depth.
		if( panel.IsIn )
		{
			panel.OutNow();
		}
		if(isBack)
			panel.BackIn( depth );
		else
			panel.In( depth );
	}

	/// <summary>
	/// The old level loses focus before the index moves. The blocker goes to the new level's base
	/// depth, over every lower level. The three lists grow only the first time a level is reached;
	/// later visits reuse those entries.
	/// </summary>
	private void LevelUp()
	{
		int nextLevel = m_iCurrentLevel + 1;
		Focus( false );
		m_inputDefence.In( LevelToDepth(nextLevel) );
		
		m_iCurrentLevel = nextLevel;
		
		if( m_currentPopup.Count <= m_iCurrentLevel )
		{
			m_currentPopup.Add( null );
			m_listPopup.Add( new Queue< UIPopupPanelSet >() );
			m_listLevelPopups.Add( new LinkedList< UIPopupPanel >() );
		}
	}

	/// <summary>
	/// Lists for the level being left are kept as they are. Focus(true) then wakes the panels still
	/// listed on the level below.
	/// </summary>
	private void LevelDown()
	{
		int prevLevel = Mathf.Max( 0, m_iCurrentLevel - 1 );
		if( prevLevel > 0 )
		{
			m_inputDefence.In( LevelToDepth( prevLevel ) );
		}
		else
		{
			m_inputDefence.Out();
		}
		m_iCurrentLevel = prevLevel;
		
		Focus( true );
	}

	private void Focus( bool isFocus )
	{
		// Removal is deferred because a LinkedList cannot change while it is being enumerated.
		// Null or inactive panels are dropped here.
		List< UIPopupPanel > removeList = new List< UIPopupPanel >();
		foreach( UIPopupPanel popupPanel in CurrentLevelPopups )
		{
			if( popupPanel == null || !popupPanel._activeSelf )
			{
				removeList.Add( popupPanel );
				continue;
			}

			if( isFocus )
			{
				popupPanel.Focus();
			}
			else
			{
				popupPanel.LostFocus();
			}
		}
		
		foreach( UIPopupPanel popupPanel in removeList )
		{
			CurrentLevelPopups.Remove( popupPanel );
		}
		
		if( isFocus && CurrentMainPopupPanel != null )
		{
			Utility.SafeInvoke< UIPopupPanel >( eventFocusPanel, CurrentMainPopupPanel );
		}
	}
	
	/// <summary>
	/// Clears every level's queue and panel list, hides each listed panel at once and resets the
	/// level to 0. The main panel slots and the input blocker are not touched here.
	/// </summary>
	private void CloseAllPopup()
	{
		foreach( Queue< UIPopupPanelSet > popupQueue in m_listPopup )
		{
			popupQueue.Clear();
		}
		foreach( LinkedList< UIPopupPanel > popupList in m_listLevelPopups )
		{
			foreach( UIPopupPanel popupPanel in popupList )
			{
				if( popupPanel != null )
				{
					popupPanel.OutNow();
				}
			}
			popupList.Clear();
		}
		m_iCurrentLevel = 0;
	}

	private int LevelToDepth( int level, bool isSub = false, int subCount = 0 )
	{
		// For example, level 3, sub index 1 and oneLevelDepth 100 give 300 + 10 + 1 * 10 = 320.
		// Main panels use isSub false and sit at the level's base depth.
		return level * oneLevelDepth + ( isSub ? (int)( oneLevelDepth * 0.1f ) + subCount * 10 : 0 );
	}


	private bool _IsProcessed
	{
		get
		{
			// True only when no level is raised, no main panel is set and nothing is queued on
			// level 0.
			return ( m_iCurrentLevel == 0 && CurrentPopupPanel == null && PopupQueue.Count == 0 );
		}
	}

	/// <summary>
	/// This and the two properties below read the current level's entry, so they point elsewhere as
	/// soon as m_iCurrentLevel changes.
	/// </summary>
	private UIPopupPanel CurrentPopupPanel
	{
		get{ return m_currentPopup[ m_iCurrentLevel ]; }
		set{ m_currentPopup[ m_iCurrentLevel ] = value; }
	}
	
	private LinkedList< UIPopupPanel > CurrentLevelPopups{ get{ return m_listLevelPopups[ m_iCurrentLevel ]; } }
	private Queue< UIPopupPanelSet > PopupQueue{ get{ return m_listPopup[ m_iCurrentLevel ]; } }
	
	#endregion POPUP
}
