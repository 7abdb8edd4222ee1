/*
 * Connects PhaseGame's game events to the in-game popup panels and turns panel input into
 * PhaseGame calls. OnEnable subscribes to enter, play, game-over, perfect and pause events, and
 * OnDisable removes those subscriptions. Entering the game wires PanelGame's touch, drag, boost
 * and pause callbacks, and a touch followed by a drag end becomes a signed swing velocity. Game
 * over offers an ad or gem continue, or closes the continue panel and ends the game. A tutorial
 * coroutine chains three tutorial popups by watching the ready ball.
 */
using UnityEngine;
using System.Collections;

public class GameUI : MonoBehaviour 
{
	#region Variables
	/// <summary>
	/// Set by PlayTutorial and cleared by OnTutorialStop; while it is true, OnGamePause shows no
	/// countdown.
	/// </summary>
	private bool m_isPlayingTutorial;

	/// <summary>
	/// Realtime and input position captured by OnTouch, which OnDragEnd reads back to measure the
	/// swipe.
	/// </summary>
	private float m_touchTime;
	private Vector3 m_touchPos = Vector3.zero;
	#endregion

	#region Unity base methods
	private void OnEnable()
	{
		PhaseGame.Instance.eventEnterGame += OnEnterGame;
		PhaseGame.Instance.eventPlayGame += OnPlayGame;
		PhaseGame.Instance.eventGameOver += OnGameOver;
		PhaseGame.Instance.eventPlayPerfect += OnPlayPerfect;

		PhaseGame.Instance.eventPause += OnGamePause;
	}

	private void OnDisable()
	{
		PhaseGame.Instance.eventEnterGame -= OnEnterGame;
		PhaseGame.Instance.eventPlayGame -= OnPlayGame;
		PhaseGame.Instance.eventGameOver -= OnGameOver;
		PhaseGame.Instance.eventPlayPerfect -= OnPlayPerfect;
		
		PhaseGame.Instance.eventPause -= OnGamePause;
	}
	#endregion

	#region Events
	/// <summary>
	/// The panel callbacks are assigned rather than added, so each game entry replaces any handlers
	/// set before; both panels are then played together.
	/// </summary>
	private void OnEnterGame()
	{
		PanelGame panelGame = PopupUI.Instance.GetPanel<PanelGame>();

		panelGame.eventTouch = OnTouch;
		panelGame.eventDragEnd = OnDragEnd;
		panelGame.eventBoost = OnBoost;

		panelGame.eventPause = OnPause;

		PanelCoins panelCoins = PopupUI.Instance.GetPanel<PanelCoins>();
		panelCoins.SetData(false, false);

		UIPopupPanelManager.Play(panelGame, panelCoins);

	}

	private void OnPlayGame()
	{
		if (AccountManager.Instance.IsPlayTutorial)
		{
			StartCoroutine(UpdateTutorial());
		}
	}

	/// <summary>
	/// With a continue possible, the continue panel gets its three callbacks and its ad and gem
	/// options, and is shown with a gem panel; otherwise the game goes straight down the close
	/// path.
	/// </summary>
	private void OnGameOver()
	{
		if (PhaseGame.Instance.IsContinuePossible)
		{
			PanelContinue panel = PopupUI.Instance.GetPanel<PanelContinue>();

			panel.eventAdContinue = OnPopupContinueAdContinue;
			panel.eventGemContinue = OnPopupContinueGemContinue;
			panel.eventClose = OnPopupContinueClose;

			panel.SetData(PhaseGame.Instance.IsAdContinuePossible, PhaseGame.Instance.IsGemContinuePossible);

			PanelGems panelGem = PopupUI.Instance.GetPanel<PanelGems>();
			panelGem.SetData(false);

			UIPopupPanelManager.PlayPopup(panel, panelGem);
		}
		else
		{
			OnPopupContinueClose();
		}
	}

	private void OnPlayPerfect()
	{
		PanelPerfect panel = PopupUI.Instance.GetPanel<PanelPerfect>();
		panel.In();
	}

	private void OnGamePause(bool isFromButton)
	{
		if (IsPlayingTutorial)
			return;
		
		PanelCountdown panel = PopupUI.Instance.GetPanel<PanelCountdown>();

		panel.eventStopPanel = OnResume;
		// The countdown receives the inverse of isFromButton, and when the countdown panel stops,
		// OnResume asks PhaseGame to resume.
		panel.SetData(!isFromButton);

		UIPopupPanelManager.PlayPopup(panel);
	}
	private void OnTouch()
	{
		PhaseGame.Instance.Touch();

		m_touchPos = InputHelper.TouchPos;
		m_touchTime = TimeHelper.realtime;
	}

	private void OnDragEnd()
	{
		// The swipe counts only if it moved more than 0.1 and took more than zero and at most
		// BALL_SWING_CHECK_TIME_MAX seconds. Speed is distance over time times
		// BALL_SWING_MOVE_POWER_VALUE, so a 2-unit swipe in 0.2 s gives 10 times the power value.
		Vector3 swipeDir = InputHelper.TouchPos - m_touchPos;
		float swipeTime = TimeHelper.realtime - m_touchTime;
		float dist = Vector3.Distance(Vector3.zero, swipeDir);

		if (dist > 0.1f && swipeTime <= CommonDefine.BALL_SWING_CHECK_TIME_MAX && swipeTime > 0f)
		{
			float swipeVelocity = dist / swipeTime * CommonDefine.BALL_SWING_MOVE_POWER_VALUE;

			// Only the horizontal sign of the swipe sets the direction; a leftward swipe gives a
			// negative velocity.
			if (swipeDir.x < 0f)
			{
				swipeVelocity = -swipeVelocity;
			}

			PhaseGame.Instance.Swing(swipeVelocity);
		}
	}

	private void OnPause()
	{
		PhaseGame.Instance.TryPause(true);
	}

	private void OnResume()
	{
		PhaseGame.Instance.TryResume();
	}

	private void OnBoost()
	{
		PhaseGame.Instance.TryBoost();
	}

	private void OnPopupNextStagePlay()
	{
	}

	private void OnPopupNextStageClose()
	{
		PhaseGame.Instance.EndGame();
	}

	private void OnPopupContinueAdContinue()
	{
		AdManager.Instance.ShowVideoAd(OnShowVideoAd);
	}

	private void OnPopupContinueGemContinue()
	{
		// If the gem spend fails, nothing happens here and the continue popup stays open.
		if (AccountManager.Instance.TryUseGem(CommonDefine.GEM_CONTINUE) == true)
		{
			PlayContinue(false);
		}
	}

	/// <summary>
	/// Ending the game waits in WaitPanelOutAndEndGame until the continue panel has finished
	/// closing.
	/// </summary>
	private void OnPopupContinueClose()
	{
		PanelContinue panel = PopupUI.Instance.GetPanel<PanelContinue>();

		panel.Out();

		StartCoroutine(WaitPanelOutAndEndGame());
	}

	/// <summary>
	/// A failed or skipped ad keeps the popup open and tells the panel about the failure, so the
	/// player can choose again.
	/// </summary>
	private void OnShowVideoAd(bool isSuccess)
	{
		if (isSuccess)
		{
			PlayContinue(true);
		}
		else
		{
			PanelContinue panel = PopupUI.Instance.GetPanel<PanelContinue>();
			panel.FailedAd();
		}
	}

	/// <summary>
	/// The InitGame tutorial chains straight into FirstJudgment. When FirstJudgment closes, a touch
	/// is issued on the player's behalf.
	/// </summary>
	private void OnTutorialStop()
	{
		PhaseGame.Instance.TryResume();

		m_isPlayingTutorial = false;

		PanelTutorial panelTutorial = PopupUI.Instance.GetPanel<PanelTutorial>();

		if (panelTutorial.CurrentType == PanelTutorial.Type.InitGame)
		{
			PlayTutorial(PanelTutorial.Type.FirstJudgment);
		}
		else if (panelTutorial.CurrentType == PanelTutorial.Type.FirstJudgment)
		{
			PhaseGame.Instance.Touch();
		}
	}

	#endregion

	/// <summary>
	/// Both popups are closed before PhaseGame continues; the flag tells PhaseGame which kind of
	/// continue was paid.
	/// </summary>
	private void PlayContinue(bool isAdContinue)
	{
		PanelContinue panel = PopupUI.Instance.GetPanel<PanelContinue>();
		PanelGems panelGem = PopupUI.Instance.GetPanel<PanelGems>();

		panel.Out();
		panelGem.Out();

		PhaseGame.Instance.PlayContinue(isAdContinue);
	}

	private void PlayTutorial(PanelTutorial.Type type)
	{
		// The flag is set before the pause, so OnGamePause returns early and no countdown stacks
		// on the tutorial.
		m_isPlayingTutorial = true;
		PanelTutorial panel = PopupUI.Instance.GetPanel<PanelTutorial>();
		panel.SetData(type);

		panel.eventStopPanel = OnTutorialStop;
		UIPopupPanelManager.PlayPopup(panel);

		PhaseGame.Instance.TryPause(false);
	}

	/// <summary>
	/// Polls once per frame until the panel object is inactive, then ends the game.
	/// </summary>
	private IEnumerator WaitPanelOutAndEndGame()
	{
		PanelContinue panel = PopupUI.Instance.GetPanel<PanelContinue>();
		
		while (true)
		{
			if (panel._activeSelf == false)
				break;
			
			yield return null;
		}
		
		PhaseGame.Instance.EndGame();
	}
	
	/// <summary>
	/// Waits one frame, then blocks touches while the wall settles. Next it shows InitGame, then
	/// WallReturn once the ready ball starts falling. Last it shows FirstJudgment if the ball is
	/// still falling when it drops below the judgment line.
	/// </summary>
	private IEnumerator UpdateTutorial()
	{
		yield return null;

		PopupUI.Instance.PlayTouchDefence();

		while (true)
		{
			// Algebraically this breaks once WallBottomFromStartPos is zero or less.
			if (CommonDefine.WALL_DOWN_BOOST_DELTA_Y - WallObjectManager.Instance.WallBottomFromStartPos >= CommonDefine.WALL_DOWN_BOOST_DELTA_Y)
			{
				break;
			}
			
			yield return null;
		}

		BallObject ball = BallObjectManager.Instance.ReadyBallObject;

		if (ball == null)
			yield break;

		PopupUI.Instance.StopTouchDefence();

		PlayTutorial(PanelTutorial.Type.InitGame);

		if (ball == null)
			yield break;

		// Waits until the ball stops moving up, plus another 0.3 s.
		while (true)
		{
			if (!ball.IsUpDirection)
			{
				yield return new WaitForSeconds(0.3f);
				break;
			}

			yield return null;
		}

		PlayTutorial(PanelTutorial.Type.WallReturn);

		if (ball._activeSelf == false)
			yield break;

		// Stops when the ball turns upward again or its y falls below the judgment line.
		while (true)
		{
			if (ball.IsUpDirection)
				break;

			if (JudgmentLineObject.Instance.IsInTutorialJudgmentDelta(ball))
				break;

			yield return null;
		}

		// A ball that turned upward skips the FirstJudgment prompt.
		if (!ball.IsUpDirection)
		{
			PlayTutorial(PanelTutorial.Type.FirstJudgment);
		}
	}
	#region Accessory methods
	public bool IsPlayingTutorial
	{
		get
		{
			return m_isPlayingTutorial;
		}
	}

	#endregion
}
