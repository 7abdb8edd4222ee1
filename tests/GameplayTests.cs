/*
 * These tests build the scene for each case. StartGame clears saved data, writes the counts the
 * player starts with, builds the scene and clicks start. Tap then presses and releases the touch
 * area, and WaitUntil advances Host one step at a time until a condition holds. Expression-bodied
 * accessors fetch the singletons on every use. Some tests change static CommonDefine tuning values
 * and put them back in finally blocks, because those values are shared with every later test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A game played through the example's scene: the main menu's start, taps on PanelGame's touch area, waits.
public class GameplayTests
{
	/// <summary>
	/// Each accessor runs its expression on every use, so it reads whichever instance is current
	/// after the last scene build; none is cached.
	/// </summary>
	static PhaseGame Game => PhaseGame.Instance;
	static BallObjectManager Balls => BallObjectManager.Instance;
	static WallObjectManager Walls => WallObjectManager.Instance;
	static JudgmentLineObject Line => JudgmentLineObject.Instance;
	static AccountManager Account => MonoSingletonNoCreate<AccountManager>.Instance;
	/// <summary>
	/// This is whichever ball GetPlayedBallObjects lists first at the moment of access, so a test
	/// that must follow one ball after a split copies it into a local.
	/// </summary>
	static BallObject Ball => Balls.GetPlayedBallObjects().First();
	static int Phase => MonoSingletonNoCreate<PhaseManager>.Instance.CurrentPhase;

	// A player who has played before (no tutorial) starts a game; the walls come down to their start.
	static void StartGame(int boost = 3, int gem = 30, bool isNewPlayer = false)
	{
		// The order matters: clear first, then write, then build, so that the save already holds
		// these values when GameScene.Build starts the game.
		TestGame.CleanData();
		var save = new SaveData();
		// Only a count of 0 brings the tutorial, which FirstGamePlaysTheTutorial relies on.
		save.SaveInt(SaveData.SaveType.PlayCount, isNewPlayer ? 0 : 1);
		save.SaveInt(SaveData.SaveType.Boost, boost);
		save.SaveInt(SaveData.SaveType.Gem, gem);
		GameScene.Build();
		// Ten seconds lets the scene reach the main menu before start is clicked; the three
		// seconds after the click cover the walls' descent.
		GameScene.Wait(10);
		GameScene.Click("PanelMainmenu/btnStart");
		GameScene.Wait(3);
	}

	/// <summary>
	/// Press and release happen at the same y. A nonzero swipeX moves only the release point
	/// sideways; SwipeAfterAGradedTapCurvesThatBall passes 40 here to curve a graded ball.
	/// </summary>
	static void Tap(float swipeX = 0)
	{
		var touch = GameScene.Find("btnTouch");
		GameScene.Press(touch, new Vector2(320, 568));
		GameScene.Release(touch, new Vector2(320 + swipeX, 568));
	}

	/// <summary>
	/// Makes up to seconds × 60 steps, e.g. 10 s gives 600 steps, which covers the given seconds at
	/// the default 1/60 s frame time. The check after the loop lets a condition met on the last
	/// step still count.
	/// </summary>
	static bool WaitUntil(Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (done()) return true;
			Host.Step();
		}
		return done();
	}

	// The ball falling within that distance of the line
	static bool Falling(float delta)
	{
		// Only downward balls count, so a ball launched upward past the line is ignored. The gap
		// is absolute: with delta 5, a ball 3 above or 3 below the line qualifies.
		return Balls.GetPlayedBallObjects().Any(b => !b.IsUpDirection && Mathf.Abs(b._position.y - Line.PositionY) <= delta);
	}

	static bool Panel<T>() where T : UIPopupPanel => TestGame.Panel<T>()._activeSelf;

	[Fact]
	public void TapLaunchesTheBallThatBouncesOffTheEdgesAtOneSpeed()
	{
		StartGame();
		// A ball is ready before the first tap and stops being ready once the tap launches it.
		Assert.True(Balls.IsReadyBall);
		Tap();
		Assert.False(Balls.IsReadyBall);
		Assert.True(Ball.IsUpDirection);
		bool left = Ball.IsLeftDirection;
		// A change of horizontal direction within 3 s means the ball reached a side edge and
		// bounced.
		Assert.True(WaitUntil(() => Ball.IsLeftDirection != left, 3));
		Assert.InRange(Mathf.Abs(Ball._position.x), 0, CommonDefine.MAP_WIDTH / 2);
		// The bounce keeps the speed: the direction vector's length equals BallSpeed to two
		// decimals.
		Assert.Equal(Ball.BallSpeed, Ball.CurrentDirection.magnitude, 2);
	}

	[Fact]
	public void HitWallsLoseHpAndADestroyedOneIsReplacedOnTop()
	{
		StartGame();
		var walls = Walls.GetLastWallObjects(CommonDefine.WALL_MAX_VIEW_COUNT).ToList();
		for (int n = 1; n <= walls.Count; n++)
		{
			// Every BOSS_WALL_ORDER-th wall is a boss; with an order of 10, for example, walls 10
			// and 20 would be bosses.
			bool boss = n % CommonDefine.BOSS_WALL_ORDER == 0;
			Assert.Equal(n, walls[n - 1].Number);
			Assert.Equal(boss, walls[n - 1].IsBoss);
			// Expected HP grows with the square of the wall number divided by WALL_HP_VALUE, plus
			// the base add, plus the boss add on boss walls only.
			Assert.Equal(n * n / CommonDefine.WALL_HP_VALUE + CommonDefine.WALL_HP_ADD + (boss ? CommonDefine.BOSS_WALL_HP_ADD : 0), walls[n - 1].HP);
		}
		Tap();
		// The lowest wall becomes number 2 once the first wall is destroyed.
		Assert.True(WaitUntil(() => Walls.GetLastWallObjects(1).First().Number == 2, 2));
		Assert.False(walls[0]._activeSelf);
		// The count stays at the view maximum because the replacement is added on top, numbered
		// one past the highest wall before it.
		Assert.Equal(CommonDefine.WALL_MAX_VIEW_COUNT, Walls.WallObjectCount);
		Assert.Equal(CommonDefine.WALL_MAX_VIEW_COUNT + 1, Walls.GetLastWallObjects(CommonDefine.WALL_MAX_VIEW_COUNT).Last().Number);
		Assert.True(WaitUntil(() => !Ball.IsUpDirection, 2));
		// An ungraded ball has CurrentDamage 0 here, whereas after a perfect grade it has 1.
		Assert.Equal(0, Ball.CurrentDamage);
	}

	[Fact]
	public void TapAtTheLineGradesTheFallingBallAndAMissTapNarrowsTheLine()
	{
		StartGame();
		Tap();
		// The default 10 s wait gives the launched ball time to rise, turn and fall back into the
		// perfect band.
		Assert.True(WaitUntil(() => Falling(Line.PerfectDelta)));
		var ball = Ball;
		bool perfectShown = false;
		// The handler is added before the tap so it sees the panel come in.
		TestGame.Panel<PanelPerfect>().eventIn += () => perfectShown = true;
		Tap();
		Assert.Equal(1, Game.JudgmentPerfectCount);
		Vector3 stopped = ball._position;
		// One step later the graded ball has not moved: the grade holds it in place before sending
		// it back up.
		Host.Step();
		Assert.Equal(stopped, ball._position);
		Assert.True(ball.IsUpDirection);
		Assert.Equal(1, ball.CurrentDamage);
		// A perfect grade splits the ball in two after BALL_DIVIDE_DELAY; the extra 0.1 s covers
		// the step timing.
		GameScene.Wait(CommonDefine.BALL_DIVIDE_DELAY + 0.1f);
		Assert.Equal(2, Balls.BallCount);
		Assert.True(perfectShown);

		// The ball must be in the normal band but outside the perfect band, so the next tap grades
		// it normal.
		Assert.True(WaitUntil(() => Falling(Line.NormalDelta) && !Falling(Line.PerfectDelta)));
		Tap();
		Assert.Equal(1, Game.JudgmentNormalCount);
		// A normal grade leaves the count at two, so here only the perfect grade split the ball.
		Assert.Equal(2, Balls.BallCount);
		// No ball is at the line for this tap, so it is a miss that narrows NormalDelta by the
		// penalty fraction; for example, 50 with a penalty of 0.1 would become 45.
		Tap();
		Assert.Equal(CommonDefine.JUDGMENT_NORMAL_DELTA * (1 - CommonDefine.JUDGMENT_PENALRY), Line.NormalDelta, 2);
	}

	[Fact]
	public void SwipeAfterAGradedTapCurvesThatBall()
	{
		StartGame();
		Tap();
		Assert.True(WaitUntil(() => Falling(Line.NormalDelta)));
		var ball = Ball;
		Tap(40);
		// Waiting past the stop-and-go hold means the direction sampled next is the one the ball
		// leaves with.
		GameScene.Wait(CommonDefine.BALL_JUDGMENT_STOPANDGO_TIME + 0.02f);
		Vector2 before = ball.CurrentDirection;
		GameScene.Wait(CommonDefine.BALL_SWING_MOVE_ANGLE_TIME);
		Assert.Equal(1, Game.DragBallCount);
		// Over the swing time the swipe has turned the ball's direction by more than 5 degrees,
		// and it is counted as one dragged ball.
		Assert.True(Vector2.Angle(before, ball.CurrentDirection) > 5);
	}

	[Fact]
	public void WallsComeDownAtTheGamesSpeedAndStopForTheWallStopItem()
	{
		StartGame();
		// The walls must reach their start position first, or the faster boost speed would still
		// apply.
		Assert.True(WaitUntil(() => Walls.WallBottomFromStartPos <= 0, 1));
		float speed = Game.WallMoveSpeed, bottom = Walls.WallBottom;
		GameScene.Wait(1);
		// In one second the bottom drops by the per-second speed, compared to 0 decimal places.
		Assert.Equal(bottom - speed, Walls.WallBottom, 0);

		// walls above their start come down faster, by up to the boost speed
		var lowest = UnityEngine.Object.FindObjectsOfType<WallObject>().OrderBy(w => w._position.y).First();
		// This lifts the lowest wall to half the boost distance above its start. With the boost
		// speed set to 100, the next assert expects WALL_DOWN_SPEED + 50, half the boost added.
		lowest._position += Vector3.up * (CommonDefine.WALL_DOWN_BOOST_DELTA_Y / 2 - Walls.WallBottomFromStartPos);
		float boost = CommonDefine.WALL_DOWN_BOOST_SPEED;
		// The boost speed is static and shared, so finally restores it even if the assert fails.
		CommonDefine.WALL_DOWN_BOOST_SPEED = 100;
		try { Assert.Equal(CommonDefine.WALL_DOWN_SPEED + 50, Game.WallMoveSpeed, 2); }
		finally { CommonDefine.WALL_DOWN_BOOST_SPEED = boost; }

		Tap();
		// The wall-stop item and a coin are placed 0.1 and 0.2 direction lengths ahead on the
		// ball's path, so the ball touches both within the 0.3 s wait.
		var wallStop = GameScene.Find("itemObjectPools" + (int)CommonDefine.ITEMTYPE.WALLSTOP).GetComponent<ItemObjectPool>().GetObject();
		wallStop.Play(Ball._position + (Vector3)(Ball.CurrentDirection * 0.1f));
		var coin = CoinObjectManager.Instance.PlayCoin(Ball._position + (Vector3)(Ball.CurrentDirection * 0.2f));
		coin.PlayCollider();
		GameScene.Wait(0.3f);
		Assert.False(wallStop.IsPlaying);
		// The picked-up item stops the walls and the coin counts as one for this game.
		Assert.Equal(0, Game.WallMoveSpeed);
		Assert.Equal(1, Account.LastGameCoin);
	}

	[Fact]
	public void TheStagesDecorationScrollsWithItAndItemsKeepOffItsArea()
	{
		StartGame();
		var decoration = UnityEngine.Object.FindObjectOfType<BackgroundChildObject>();
		float y = decoration._position.y;
		GameScene.Wait(1);
		Assert.True(decoration._position.y < y);
		Rect area = decoration.BoundRect;
		// No 1 × 1 spot is free inside the decoration's bounds.
		Assert.False(BackGroundManager.Instance.TryMakeEmptyRandomPosition(area, 1, 1, out _));
		// A rect 10 units larger on each side, asked for a spot as large as itself, finds no room
		// either.
		var around = new Rect(area.x - 10, area.y - 10, area.width + 20, area.height + 20);
		Assert.False(BackGroundManager.Instance.TryMakeEmptyRandomPosition(around, around.width, around.height, out _));
		decoration.SetActive(false);
		// Once the decoration is hidden, its area no longer blocks placement, so its own bounds
		// yield a spot.
		Assert.True(BackGroundManager.Instance.TryMakeEmptyRandomPosition(area, 1, 1, out _));
	}

	[Fact]
	public void GradedBallsFillTheFeverThatSpeedsTheBallsUntilItDrains()
	{
		// Both gauge settings are static and shared; they are saved here so finally can restore
		// them for later tests.
		float perHit = CommonDefine.FEVER_GAUGE_PER_HITBALL, drain = CommonDefine.FEVER_GAUGE_MINUS_FROM_FEVERMODE;
		try
		{
			// With these values one graded ball fills the gauge to 0.5 and a second turns fever
			// on, as the asserts below expect.
			CommonDefine.FEVER_GAUGE_PER_HITBALL = 2;
			CommonDefine.FEVER_GAUGE_MINUS_FROM_FEVERMODE = 1;
			StartGame();
			Tap();
			Assert.True(WaitUntil(() => Falling(Line.NormalDelta)));
			Tap();
			Assert.Equal(0.5f, FeverManager.Instance.FeverGauge, 3);
			Assert.True(WaitUntil(() => Falling(Line.NormalDelta)));
			Tap();
			Assert.True(FeverManager.Instance.IsFeverMode);
			var ball = Ball;
			GameScene.Wait(CommonDefine.BALL_JUDGMENT_STOPANDGO_TIME + 0.02f);
			// While fever is on, after the hold, the ball moves at BallSpeed.
			Assert.Equal(ball.CurrentDirection.magnitude, ball.BallSpeed, 1);
			Assert.True(WaitUntil(() => !FeverManager.Instance.IsFeverMode, 2));
			// After fever drains, BallSpeed falls below the speed the ball is still moving at.
			Assert.True(ball.BallSpeed < ball.CurrentDirection.magnitude);
		}
		finally
		{
			CommonDefine.FEVER_GAUGE_PER_HITBALL = perHit;
			CommonDefine.FEVER_GAUGE_MINUS_FROM_FEVERMODE = drain;
		}
	}

	[Fact]
	public void BoostPowersABallThroughTheWallsToTheTopAndWithNoneLeftOpensTheShop()
	{
		float coolTime = CommonDefine.BOOST_GAME_COOLTIME;
		try
		{
			// A 0.1 s cooldown lets the second boost click below act without a long wait.
			CommonDefine.BOOST_GAME_COOLTIME = 0.1f;
			StartGame(boost: 1);
			Tap();
			GameScene.Click("PanelGame/btnBoost");
			// The click spends the only boost and adds a boost ball as the last played ball.
			Assert.Equal(0, Account.Boost);
			var boost = Balls.GetPlayedBallObjects().Last();
			Assert.True(boost.IsBoost);
			Assert.True(WaitUntil(() => !boost.IsBoost, 3));
			// When the boost ends, the lowest wall is past the first boss wall and
			// WALL_TOP_COIN_COUNT coins are credited.
			Assert.True(Walls.GetLastWallObjects(1).First().Number > CommonDefine.BOSS_WALL_ORDER);
			Assert.Equal(CommonDefine.WALL_TOP_COIN_COUNT, Account.LastGameCoin);

			// With no boost left, the same button pauses the game and opens the shop instead.
			GameScene.Click("PanelGame/btnBoost");
			Assert.True(Game.IsPause);
			Assert.True(Panel<PanelShop>());
		}
		finally
		{
			CommonDefine.BOOST_GAME_COOLTIME = coolTime;
		}
	}

	[Fact]
	public void PauseShowsTheCountdownAndItsStartPlaysOn()
	{
		StartGame();
		Tap();
		GameScene.Click("PanelGame/btnPause");
		Assert.True(Panel<PanelCountdown>());
		Vector3 at = Ball._position;
		var effect = GameScene.Find("PanelCountdown/effect").GetComponent<Animation>()["Effect"];
		GameScene.Wait(1);
		// The ball does not move during the second the game is paused.
		Assert.Equal(at, Ball._position);
		// The panel's effect plays on in real time.
		Assert.InRange(effect.time, 1f, 1.1f);
		GameScene.Click("PanelCountdown/btnStart");
		GameScene.Wait(0.5f);
		Assert.False(Game.IsPause);
		// After the countdown's start button, play resumes and the ball moves again.
		Assert.NotEqual(at, Ball._position);
	}

	// Plays the ball without a tap until it falls through the dead line.
	static void LoseTheBall()
	{
		Tap();
		// No ball in play and none ready means the last ball was lost rather than served again;
		// the extra 0.1 s lets the continue panel open.
		Assert.True(WaitUntil(() => Balls.BallCount == 0 && !Balls.IsReadyBall, 5));
		GameScene.Wait(0.1f);
	}

	[Fact]
	public void LostLastBallOffersAGemThenAVideoContinueThenEnds()
	{
		StartGame();
		LoseTheBall();
		Assert.True(Panel<PanelContinue>());
		GameScene.Click("btnGemContinue");
		// The gem continue takes GEM_CONTINUE from the 30 gems StartGame seeds and serves a new
		// ball.
		Assert.Equal(30 - CommonDefine.GEM_CONTINUE, Account.Gem);
		Assert.True(Balls.IsReadyBall);

		LoseTheBall();
		// Unity's object-to-bool conversion is false here: the gem continue is not offered a
		// second time.
		Assert.False(GameScene.Find("btnGemContinue"));
		GameScene.Click("btnAdContinue");
		Assert.True(Balls.IsReadyBall);
		// Both the gem continue and the video continue count.
		Assert.Equal(2, Game.ContinueCount);

		LoseTheBall();
		GameScene.Wait(1);
		// With both continues used, the third loss ends in the Result phase.
		Assert.Equal((int)PhaseManager.Phase.Result, Phase);
	}

	[Fact]
	public void GemContinueWithTooFewGemsOpensTheShopAndTheOfferTimesOut()
	{
		// The player has one gem fewer than the price.
		StartGame(gem: CommonDefine.GEM_CONTINUE - 1);
		LoseTheBall();
		GameScene.Click("btnGemContinue");
		Assert.True(Panel<PanelShop>());
		Assert.False(Balls.IsReadyBall);
		// No ball is served and no gem is taken.
		Assert.Equal(CommonDefine.GEM_CONTINUE - 1, Account.Gem);
		GameScene.Click("PanelShop/btnClose");
		// The 11 s wait outlasts the continue offer, and the game then ends.
		GameScene.Wait(11);
		Assert.Equal((int)PhaseManager.Phase.Result, Phase);
	}

	[Fact]
	public void EndSavesTheScoresAndCoinsAndReportsThem()
	{
		StartGame(boost: 1);
		MonoSingletonNoCreate<PlatformManager>.Instance.Login(false);
		string report = "";
		// A fake server at the action URL appends each request body to report and answers status
		// 200 with a result of 1.
		WWW.RegisterServer(Singleton<GameServerManager>.Instance.ServerUrl + GameServerManager.URL_ACTION, request =>
		{
			report += System.Text.Encoding.UTF8.GetString(request.postData);
			return new WWWResponse { status = 200, body = System.Text.Encoding.UTF8.GetBytes("{\"result\":1}") };
		});
		Tap();
		GameScene.Click("PanelGame/btnBoost");
		Assert.True(WaitUntil(() => Balls.BallCount == 0, 6));
		GameScene.Click("btnClose");
		GameScene.Wait(1);
		// The boost carries play past the first boss wall, so the expected score is one more than
		// BOSS_WALL_ORDER.
		int score = CommonDefine.BOSS_WALL_ORDER + 1;
		Assert.Equal((int)PhaseManager.Phase.Result, Phase);
		Assert.Equal(score, Account.LastPlayedDataInfo.score);
		var save = new SaveData();
		Assert.Equal(score, save.LoadInt(SaveData.SaveType.HighScore));
		Assert.Equal(score, save.LoadInt(SaveData.SaveType.WeeklyHighScore));
		// 300 is the coin count the seeded save holds before this game, plus the coins from
		// reaching the top.
		Assert.Equal(300 + CommonDefine.WALL_TOP_COIN_COUNT, save.LoadInt(SaveData.SaveType.Coin));
		Assert.Contains("end_game", report);
	}

	[Fact]
	public void FirstGamePlaysTheTutorial()
	{
		StartGame(isNewPlayer: true);
		var tutorial = TestGame.Panel<PanelTutorial>();
		// The game stays paused while each step shows; the half-second wait after next lets play
		// reach the following step.
		Action<PanelTutorial.Type> next = type =>
		{
			Assert.True(WaitUntil(() => tutorial._activeSelf, 2));
			Assert.Equal(type, tutorial.CurrentType);
			Assert.True(Game.IsPause);
			GameScene.Click("btnNext");
			GameScene.Wait(0.5f);
		};
		next(PanelTutorial.Type.InitGame);
		next(PanelTutorial.Type.FirstJudgment);
		// One ball remains after the first judgment step, so the tutorial's grade does not split
		// it.
		Assert.Equal(1, Balls.BallCount);
		next(PanelTutorial.Type.WallReturn);
		// FirstJudgment comes around a second time after WallReturn.
		next(PanelTutorial.Type.FirstJudgment);
		Assert.True(Ball.IsUpDirection);
		// The tutorial's taps grade one ball in total, either perfect or normal.
		Assert.Equal(1, Game.JudgmentNormalCount + Game.JudgmentPerfectCount);
	}

	[Fact]
	public void JudgmentBandsGradeByDistanceAndPenaltiesNarrowTheLineToABreak()
	{
		StartGame();
		Tap();
		var ball = Ball;
		// Kinematic with a down velocity, the ball reads as falling. No step runs between placing
		// and grading, so each offset is graded exactly where it is set.
		ball._rigidbody2D.isKinematic = true;
		ball._rigidbody2D.velocity = Vector2.down;
		float y = Line.PositionY, normal = Line.NormalDelta, size = CommonDefine.BALL_SIZE;
		// Offsets run up (+) and down (−) from the line. Inside PerfectDelta grades perfect,
		// inside NormalDelta normal, just past it a miss, one ball size further too early or too
		// late, and 1.5 sizes past NormalDelta nothing. For example, with normal 50 and size 20,
		// +71 is TOO_EARLY and +81 is NONE.
		var bands = new[] { (0f, CommonDefine.JUDGMENT.PERFECT), (Line.PerfectDelta + 1, CommonDefine.JUDGMENT.NORMAL),
			(normal + 1, CommonDefine.JUDGMENT.MISS_EARLY), (-normal - 1, CommonDefine.JUDGMENT.MISS_LATE),
			(normal + size + 1, CommonDefine.JUDGMENT.TOO_EARLY), (-normal - size - 1, CommonDefine.JUDGMENT.TOO_LATE),
			(normal + size * 1.5f + 1, CommonDefine.JUDGMENT.NONE) };
		foreach (var (dy, judgment) in bands)
		{
			ball._position = new Vector3(0, y + dy, 0);
			Assert.Equal(judgment, Line.JudgmentNow(ball));
		}

		Line.JudgmentPenalty();
		Line.JudgmentPenalty();
		// Two penalties narrow the line by twice the fraction: normal × (1 − 2p), e.g. 50 with p
		// 0.1 gives 40.
		Assert.Equal(normal * (1 - 2 * CommonDefine.JUDGMENT_PENALRY), Line.NormalDelta, 2);
		for (int i = 0; i < CommonDefine.JUDGMENT_PENALTY_COMBO_MAX; i++) Line.JudgmentPenalty();
		// Further penalties stop NormalDelta at its minimum.
		Assert.Equal(CommonDefine.JUDGMENT_NORMAL_DELTA_MIN, Line.NormalDelta);
		ball._position = new Vector3(0, y, 0);
		// At the minimum, even a ball exactly on the line gets NONE.
		Assert.Equal(CommonDefine.JUDGMENT.NONE, Line.JudgmentNow(ball));
		// Zero velocity keeps the kinematic ball on the line during the wait. Past the combo break
		// time the penalties reset, so the centred ball grades perfect again.
		ball._rigidbody2D.velocity = Vector2.zero;
		GameScene.Wait(CommonDefine.JUDGMENT_PENALTY_COMBO_BREAK_TIME + 0.1f);
		ball._rigidbody2D.velocity = Vector2.down;
		Assert.Equal(CommonDefine.JUDGMENT.PERFECT, Line.JudgmentNow(ball));
	}

	[Fact]
	public void LimitTimerStopsGameTimeWhilePausedAndKeepsRealTimeAtTimeScaleZero()
	{
		TestGame.CleanData();
		var timer = new LimitGameTimer();
		timer.SetLimitTime(10);
		timer.Play();
		Host.Run(1);
		timer.Pause();
		Host.Run(1);
		timer.Resume();
		Time.timeScale = 0;
		Host.Run(2);
		// Traced: the 1 s of play counts in both clocks, the paused second in neither, and the 2 s
		// at time scale 0 only in real time. That gives game 1, real 3 and remaining 10 − 3 = 7.
		Assert.Equal(1, timer.CurrentTime, 1);
		Assert.Equal(3, timer.CurrentRealTime, 1);
		Assert.Equal(7, timer.RemainRealTime, 1);
		Time.timeScale = 1;
	}
}
