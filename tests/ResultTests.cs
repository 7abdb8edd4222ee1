/*
 * EndGame writes saved values as strings, builds the scene and calls PlayGame and then EndGame
 * with a score before switching to the Result phase, so result panels are reached without playing.
 * PlayGameToTheEnd instead plays a real boosted game at a chosen frame time. Checks read the
 * SaveData singleton, the account and GameScene.Screenshot, whose text lists labels as
 * name="value". Tests that change shared state, such as language, low spec, draw rates or frame
 * time, restore it in finally blocks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The result after a game, and the settings: entered as PhaseGame ends a game, or through a game played to its end.
public class ResultTests
{
	static AccountManager Account { get { return MonoSingletonNoCreate<AccountManager>.Instance; } }
	static SaveData Save { get { return Singleton<SaveData>.Instance; } }

	// A player with these saved values ends a game with that score; the result phase starts.
	static void EndGame(int score, params (SaveData.SaveType type, string value)[] saved)
	{
		TestGame.CleanData();
		var save = new SaveData();
		// Every value goes in as a string, so counts are written like "99".
		foreach (var (type, value) in saved) save.SaveString(type, value);
		GameScene.Build();
		GameScene.Wait(10);
		// PlayGame comes before EndGame, so the account holds a finished game with this score
		// before the phase changes.
		Account.PlayGame();
		Account.EndGame(score);
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Result);
		GameScene.Wait(1);
	}

	// The result panel of a game that was no new weekly best.
	static void ToResult(params (SaveData.SaveType type, string value)[] saved)
	{
		// A score of 0 is no new weekly best, so the result panel opens straight away.
		EndGame(0, saved);
		Assert.True(TestGame.Panel<PanelResult>()._activeSelf);
	}


	static int Phase { get { return MonoSingletonNoCreate<PhaseManager>.Instance.CurrentPhase; } }

	[Fact]
	public void NewWeeklyBestShowsFirstThenTheResultWhoseNextGoesToTheMainMenu()
	{
		EndGame(12);
		// 12 beats the weekly best of a cleaned save, so the new-record popup shows before the
		// result panel.
		Assert.True(TestGame.Panel<PanelPopupNewRecord>()._activeSelf);
		Assert.False(TestGame.Panel<PanelResult>()._activeSelf);
		GameScene.Click("PanelPopupNewRecord/btnOk");
		GameScene.Wait(0.5f);
		Assert.Contains("labelScore=\"12\" labelHighScore=\"Best 12\"", GameScene.Screenshot());
		GameScene.Click("PanelResult/btnNext");
		GameScene.Wait(1);
		Assert.Equal((int)PhaseManager.Phase.Main, Phase);

		Account.EndGame(5);
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Result);
		GameScene.Wait(1);
		// The lower second score brings no popup and keeps Best 12.
		Assert.False(TestGame.Panel<PanelPopupNewRecord>()._activeSelf);
		Assert.Contains("labelScore=\"5\" labelHighScore=\"Best 12\"", GameScene.Screenshot());
	}

	[Fact]
	public void PowerUpTakesTheLevelsCostUpToTheLimitThenShowsTheBallsItNeeds()
	{
		ToResult((SaveData.SaveType.BallList_New, "[101,104]"));
		GameScene.Click("PanelResult/btnPowerUp");
		GameScene.Wait(1);
		Assert.True(TestGame.Panel<PanelPowerUp>()._activeSelf);
		Assert.True(TestGame.Panel<PanelCoins>()._activeSelf);
		GameScene.Click("PanelPowerUp/btnPowerUp");
		GameScene.Wait(2.5f);
		// Going from level 1 to 2 costs 100; the label now shows 200 as the price of the next
		// level.
		Assert.Contains("labelLevel=\"Lv.2\" labelPowerUpCoin=\"200\"", GameScene.Screenshot());
		GameScene.Click("PanelPowerUp/btnPowerUp");
		GameScene.Wait(2.5f);
		// Both upgrades spend 300 coins down to 0, reaching level 3, the limit for these two
		// balls, so Click returns false on the button.
		Assert.Equal(300 - 100 - 200, Save.LoadInt(SaveData.SaveType.Coin));
		Assert.Equal(3, Save.LoadInt(SaveData.SaveType.BallUpgradeLevel));
		Assert.Contains("labelLevel=\"Lv.3\"", GameScene.Screenshot());
		Assert.False(GameScene.Click("PanelPowerUp/btnPowerUp"));

		GameScene.Click("PanelPowerUp/btnBack");
		GameScene.Wait(0.5f);
		Assert.Contains("labelPowerUpLevel=\"Lv.3\"", GameScene.Screenshot());
		// Back on the result, the power-up button is replaced by a locked one that shows the max
		// level of 3.
		Assert.False(GameScene.Click("PanelResult/btnPowerUp"));
		GameScene.Click("PanelResult/btnPowerUpLocked");
		Assert.Contains("labelMaxLevel=\"3\"", GameScene.Screenshot());
	}

	[Fact]
	public void PowerUpWithTooFewCoinsOpensTheCoinShop()
	{
		// 99 coins is one short of the 100 that level 2 costs.
		ToResult((SaveData.SaveType.BallList_New, "[101,104]"), (SaveData.SaveType.Coin, "99"));
		GameScene.Click("PanelResult/btnPowerUp");
		GameScene.Wait(0.5f);
		GameScene.Click("PanelPowerUp/btnPowerUp");
		Assert.True(TestGame.Panel<PanelShop>()._activeSelf);
		Assert.Equal(1, Account.BallUpgradeLevel);
		Assert.Equal(99, Account.Coin);
	}

	[Fact]
	public void UpgradeLimitIsTheGradesOwnedTimesTheirLevelsUpToTheMax()
	{
		ToResult();
		// With no ball owned, no upgrade is possible; owning 101 and 104 makes the limit 3.
		Assert.False(Account.IsBallUpgradePossible());
		Account.UpdateMyBall(new System.Collections.Generic.List<int> { 101, 104 }, 101);
		Assert.Equal(1 + 2, Account.MaxUpgradeLevel);
		Assert.True(Account.IsBallUpgradePossible());
		Account.SetBallUpgradeLevel(3);
		Assert.False(Account.IsBallUpgradePossible());
		int coin = Account.Coin;
		// At the limit, TryBallUpgrade fails and takes no coins.
		Assert.False(Account.TryBallUpgrade());
		Assert.Equal(coin, Account.Coin);

		var all = CommonDefine.GetBallList().ConvertAll(b => b.id);
		Account.UpdateMyBall(all, 101);
		// Owning every ball gives the limit BALL_POWER_MAX_LEVEL.
		Assert.Equal(CommonDefine.BALL_POWER_MAX_LEVEL, Account.MaxUpgradeLevel);
	}

	[Fact]
	public void WinAPrizeTakesItsCoinsAndShowsTheBallDrawn()
	{
		ToResult((SaveData.SaveType.Coin, "600"));
		GameScene.Click("PanelResult/btnWinAPrize");
		GameScene.Wait(0.5f);
		Assert.True(TestGame.Panel<PanelWinPrize>()._activeSelf);
		int drawn = -1;
		Account.eventDrawBall += (id, isNew) => drawn = id;
		GameScene.Click("PanelWinPrize/btnDrawBallCoin");
		// The draw takes COIN_WIN_A_PRIZE coins, saves the ball in the owned list and shows its
		// localized name.
		Assert.Equal(600 - CommonDefine.COIN_WIN_A_PRIZE, Save.LoadInt(SaveData.SaveType.Coin));
		Assert.True(Account.IsMyBall(drawn));
		Assert.Contains(drawn.ToString(), Save.LoadString(SaveData.SaveType.BallList_New, ""));
		Assert.Contains(Localization.Get(CommonDefine.GetBall(drawn).name), GameScene.Screenshot());
	}

	[Fact]
	public void DrawPicksACollectionThenABallByTheirDrawRates()
	{
		ToResult((SaveData.SaveType.Coin, "1000"));
		var collections = CommonDefine.GetBallCollectionList();
		// Draw rates sit on the shared loaded data, so they are copied here and restored in
		// finally.
		var rates = collections.ConvertAll(c => c.drawrate);
		var balls = CommonDefine.GetBallListFromCollection(collections[1].id);
		var ballRates = balls.ConvertAll(b => b.drawrate);
		try
		{
			// Only the second collection and its third ball keep a nonzero rate, so the draw must
			// give that ball, the second one owned.
			collections.ForEach(c => c.drawrate = c == collections[1] ? 1 : 0);
			balls.ForEach(b => b.drawrate = b == balls[2] ? 1 : 0);
			Account.DrawBall(-1);
			Assert.True(Account.IsMyBall(balls[2].id));
			Assert.Equal(2, Account.BallList.Count);
			// One coin short of the prize price, DrawBall adds no ball.
			Account.SetCoin(CommonDefine.COIN_WIN_A_PRIZE - 1);
			Account.DrawBall();
			Assert.Equal(2, Account.BallList.Count);
		}
		finally
		{
			for (int i = 0; i < collections.Count; i++) collections[i].drawrate = rates[i];
			for (int i = 0; i < balls.Count; i++) balls[i].drawrate = ballRates[i];
		}
	}

	[Fact]
	public void VideoCoinsArePaidOnceAndTheButtonHidesUntilTheWaitHasPassed()
	{
		ToResult();
		Assert.Contains("shown to the end", TestGame.Printed(() => GameScene.Click("PanelResult/btnEarnCoin")));
		GameScene.Wait(1);
		Assert.Equal(300 + CommonDefine.COIN_EARN_VIDEO_AD, Save.LoadInt(SaveData.SaveType.Coin));
		Assert.False(GameScene.Find("PanelResult/btnEarnCoin"));
		// The video reward is paid once, and both the button and the check turn off.
		Assert.False(Account.IsShowEarnVideoAd());

		int now = Utility.CurrentUtcTime();
		// The wait is RESULT_EARN_VIDEO_AD_LIMIT seconds: 5 s short of it keeps the button hidden,
		// 5 s past it shows the button again.
		Save.SaveInt(SaveData.SaveType.ShowEarnVideoAdTime, now - CommonDefine.RESULT_EARN_VIDEO_AD_LIMIT + 5);
		Assert.False(Account.IsShowEarnVideoAd());
		Save.SaveInt(SaveData.SaveType.ShowEarnVideoAdTime, now - CommonDefine.RESULT_EARN_VIDEO_AD_LIMIT - 5);
		Assert.True(Account.IsShowEarnVideoAd());
	}

	[Fact]
	public void HaveFunLeadsToRatingInTheStoreOrToFeedback()
	{
		int yesterday = Utility.DayCount() - 1;
		foreach (var (answer, url) in new[] { ("btnOk", CommonDefine.MARKET_URL), ("btnCancel", CommonDefine.FEEDBACK_URL) })
		{
			// A player whose first run was yesterday and who has 9 plays gets the rate ask on this
			// result.
			ToResult((SaveData.SaveType.RunGameCount, "1"), (SaveData.SaveType.FirstRunGameDay, yesterday.ToString()), (SaveData.SaveType.PlayCount, "9"));
			Assert.Contains("Having fun?", GameScene.Screenshot());
			GameScene.Click("PanelMessage/" + answer);
			GameScene.Wait(1);
			// The follow-up message's OK prints the store URL or the feedback URL it opens.
			Assert.Contains("Application.OpenURL: " + url, TestGame.Printed(() => GameScene.Click("PanelMessage/btnOk")));
			Assert.Equal(answer == "btnOk", Save.LoadBool(SaveData.SaveType.Rated, false));
			// Only the yes answer sets Rated; both answers move the next ask to 10 plays plus
			// RATE_YES_PLAY_COUNT.
			Assert.Equal(10 + CommonDefine.RATE_YES_PLAY_COUNT, Save.LoadInt(SaveData.SaveType.NextRateShowPlayCount));
		}
	}

	[Fact]
	public void RateAskWaitsForItsDaysAndPlaysAndMovesOnAfterEachAnswer()
	{
		ToResult((SaveData.SaveType.PlayCount, "9"));
		int today = Utility.DayCount();
		// With 9 plays the ask still waits for its day; setting NextRateShowDay to today allows
		// it, but a play count below RATE_FIRST_PLAY_COUNT does not.
		Assert.False(Account.IsShowRate());
		Save.SaveInt(SaveData.SaveType.NextRateShowDay, today);
		Assert.True(Account.IsShowRate());
		Save.SaveInt(SaveData.SaveType.PlayCount, CommonDefine.RATE_FIRST_PLAY_COUNT - 1);
		Assert.False(Account.IsShowRate());

		Save.SaveInt(SaveData.SaveType.PlayCount, 50);
		Account.RateNo();
		// RateNo moves the day and play thresholds by its own counts, from today and from 50
		// plays.
		Assert.Equal(today + CommonDefine.RATE_NO_DAY_COUNT, Save.LoadInt(SaveData.SaveType.NextRateShowDay));
		Assert.Equal(50 + CommonDefine.RATE_NO_PLAY_COUNT, Save.LoadInt(SaveData.SaveType.NextRateShowPlayCount));
		Account.RateYes();
		Assert.Equal(today + CommonDefine.RATE_YES_DAY_COUNT, Save.LoadInt(SaveData.SaveType.NextRateShowDay));
		Save.SaveInt(SaveData.SaveType.NextRateShowDay, today);
		Save.SaveInt(SaveData.SaveType.PlayCount, 50 + CommonDefine.RATE_YES_PLAY_COUNT - 1);
		// RateYes sets its own day; even once that day is reached, one play short of its count
		// keeps the ask hidden.
		Assert.False(Account.IsShowRate());
	}

	// A game played to its end at that frame rate by a player who has played before, with a better weekly best.
	static void PlayGameToTheEnd(float frameTime)
	{
		TestGame.CleanData();
		var save = new SaveData();
		save.SaveInt(SaveData.SaveType.PlayCount, 1);
		save.SaveInt(SaveData.SaveType.WeeklyHighScore, 100);
		// A weekly best of 100 stamped now means this short game makes no new record and opens no
		// popup.
		save.SaveInt(SaveData.SaveType.WeeklyHighScoreTime, Utility.CurrentUtcTime());
		GameScene.Build();
		GameScene.Wait(10);
		// Host.FrameTime is the time per step; finally puts back the 1/60 s default.
		Host.FrameTime = frameTime;
		try
		{
			GameScene.Click("PanelMainmenu/btnStart");
			GameScene.Wait(3);
			var touch = GameScene.Find("btnTouch");
			GameScene.Press(touch, new Vector2(320, 568));
			GameScene.Release(touch, new Vector2(320, 568));
			GameScene.Click("PanelGame/btnBoost");
			GameScene.Wait(6);
			GameScene.Click("btnClose");
			GameScene.Wait(1);
		}
		finally
		{
			Host.FrameTime = 1f / 60f;
		}
	}

	[Fact]
	public void ResultSharesTheGameOverShotWithTheLogoAndReplaysTheRecording()
	{
		PlayGameToTheEnd(1f / 60f);
		string printed = TestGame.Printed(() => GameScene.Click("PanelResult/btnShare"));
		// The path is the text after "would share " (12 characters), up to the first colon.
		string path = printed.Substring(printed.IndexOf("would share ") + 12).Split(':')[0];
		Assert.StartsWith(Application.temporaryCachePath, path);
		// 0x89 is the first byte of a PNG file's signature.
		Assert.Equal(0x89, File.ReadAllBytes(path)[0]);
		Assert.Contains("would play the last recording", TestGame.Printed(() => GameScene.Click("PanelResult/btnVideoShare")));
	}

	[Fact]
	public void SlowLastGameSuggestsTheLowSpecSetting()
	{
		PlayGameToTheEnd(1f / 15f);
		// At 15 frames per second the game counts as slow, and the message suggesting low spec
		// leads to settings.
		Assert.Contains(Localization.Get("Message_Head_LowSpec"), GameScene.Screenshot());
		GameScene.Click("PanelMessage/btnOk");
		GameScene.Wait(1);
		Assert.Equal((int)PhaseManager.Phase.Setting, Phase);
	}

	[Fact]
	public void SettingsSwitchSoundLowSpecAndLanguageAndCloseBackToTheResult()
	{
		ToResult();
		var settings = Singleton<SettingManager>.Instance;
		var audio = MonoSingletonNoCreate<AudioManager>.Instance;
		try
		{
			GameScene.Click("PanelResult/btnSetting");
			GameScene.Wait(1);
			Assert.Contains("labelVersion=\"" + Application.version + "\"", GameScene.Screenshot());
			GameScene.Click("PanelSettings/btnMusicOn");
			GameScene.Click("PanelSettings/btnSoundOn");
			// The On buttons switch music and sound off: both volumes drop to 0 and the music
			// setting is saved as false.
			Assert.Equal(0f, audio.BgaVolume);
			Assert.Equal(0f, audio.EffectVolume);
			Assert.False(Save.LoadBool(SaveData.SaveType.Setting_IsBgmAudio, true));
			GameScene.Click("PanelSettings/btnMusicOff");
			Assert.Equal(CommonDefine.AUDIO_BGA_VOLUME, audio.BgaVolume);

			GameScene.Click("PanelSettings/btnVideoRecordOn");
			Assert.False(settings.IsRecordVideo);
			// LowSpecOff turns low spec on and sets the low-spec frame rate and fixed step;
			// LowSpecOn puts the normal fixed step back.
			GameScene.Click("PanelSettings/btnLowSpecOff");
			Assert.Equal(CommonDefine.FRAME_RATE_LOWSPEC, Application.targetFrameRate);
			Assert.Equal(CommonDefine.FIXED_UPDATE_DELTA_TIME_LOWSPEC, Time.fixedDeltaTime);
			GameScene.Click("PanelSettings/btnLowSpecOn");
			Assert.Equal(CommonDefine.FIXED_UPDATE_DELTA_TIME, Time.fixedDeltaTime);

			GameScene.Click("PanelSettings/btnLanguage");
			GameScene.Wait(0.5f);
			GameScene.Click("PanelLanguage/btnLanguage" + (int)CommonDefine.LANGUAGE.Korean);
			GameScene.Click("PanelLanguage/btnBack");
			GameScene.Wait(0.5f);
			Assert.Contains("labelLanguage=\"한국어\"", GameScene.Screenshot());
			Assert.Equal("Korean", TestGame.Panel<PanelSettings>().GetComponentInChildren<UILabel>().trueTypeFont.name);
			GameScene.Click("PanelSettings/btnCredit");
			GameScene.Wait(0.5f);
			Assert.Contains(CommonDefine.FEEDBACK_URL, TestGame.Printed(() => GameScene.Click("PanelCredits/btnFeedback")));
			GameScene.Click("PanelCredits/btnBack");
			GameScene.Wait(1);

			// Escape closes settings back to the Result phase, which now shows the chosen
			// language.
			GameScene.Click("Escape");
			GameScene.Wait(1);
			Assert.Equal((int)PhaseManager.Phase.Result, Phase);
			Assert.Contains("최고", GameScene.Screenshot());
		}
		finally
		{
			// Language and low spec are saved settings, so later tests need them reset.
			settings.SetLanguage(CommonDefine.LANGUAGE.English);
			settings.SetLowSpec(false);
		}
	}

	[Fact]
	public void LanguageChosenIsAppliedAtTheNextStart()
	{
		try
		{
			TestGame.StartToMain();
			Singleton<SettingManager>.Instance.SetLanguage(CommonDefine.LANGUAGE.Korean);
			// Rebuilding the scene shows the saved language applied at start: the setting,
			// Localization and a translated string.
			GameScene.Build();
			GameScene.Wait(10);
			Assert.Equal(CommonDefine.LANGUAGE.Korean, Singleton<SettingManager>.Instance.Language);
			Assert.Equal("Korean", Localization.language);
			Assert.StartsWith("최고", Localization.Get("PanelResult_Best"));
		}
		finally
		{
			Singleton<SettingManager>.Instance.SetLanguage(CommonDefine.LANGUAGE.English);
		}
	}
}
