/*
 * Each test starts from a cleaned save and runs an optional seed that writes saved values. It sets
 * two environment variables that the sign-in tests fill with friend and last-week lists, then
 * builds the scene and waits for the main menu. Clicks, swipes and direct AccountManager calls
 * then drive the collection, gacha, skill, ranking, invite and share flows. Results are read back
 * through the SaveData singleton, the account and the text of panel labels. xUnit disposes the
 * instance after each test, which clears both variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests : IDisposable
{
	static AccountManager Account { get { return MonoSingletonNoCreate<AccountManager>.Instance; } }
	static SaveData Save { get { return Singleton<SaveData>.Instance; } }

	// A player whose saved data the seed writes, from the game's start to the main menu, with these settings.
	static void StartWith(Action seed, string friends = null, string lastWeek = null)
	{
		TestGame.CleanData();
		// Both variables are set on every start, and null clears them, so a test that passes no
		// list sees none left over from an earlier test.
		Environment.SetEnvironmentVariable("BOUNCINGBALL_FRIENDS", friends);
		Environment.SetEnvironmentVariable("BOUNCINGBALL_LAST_WEEK", lastWeek);
		// The seed runs after cleaning and before the build, so the scene loads with its values
		// already saved.
		if (seed != null) seed();
		GameScene.Build();
		GameScene.Wait(10);
	}

	public void Dispose()
	{
		// This runs after each test, so neither variable carries into the next one.
		Environment.SetEnvironmentVariable("BOUNCINGBALL_FRIENDS", null);
		Environment.SetEnvironmentVariable("BOUNCINGBALL_LAST_WEEK", null);
	}

	/// <summary>
	/// Stores an access token in PlayerPrefs; the tests that pass this method as the seed start
	/// signed in.
	/// </summary>
	static void SignedIn() { PlayerPrefs.SetString("FB.AccessToken", "token-100000"); }

	/// <summary>
	/// The owned-ball list is saved as an id array string, e.g. "[101,102]".
	/// </summary>
	static void Balls(string list) { Save.SaveString(SaveData.SaveType.BallList_New, list); }

	static bool Active<T>() where T : UIPopupPanel { return TestGame.Panel<T>()._activeSelf; }

	static string Labels<T>() where T : UIPopupPanel
	{
		// Every label's text under the panel is joined with spaces, so a Contains check finds a
		// word anywhere on the panel.
		return string.Join(" ", TestGame.Panel<T>().GetComponentsInChildren<UILabel>().Select(l => l.text));
	}


	// A swipe on a scroll view: its content follows the touch, then centres on the nearest slot.
	static void Swipe(string view, float fromX, float toX)
	{
		GameObject target = GameScene.Find(view);
		// Only x changes between press and release; the short wait lets the view settle before the
		// next click.
		GameScene.Press(target, new Vector2(fromX, 300));
		GameScene.Release(target, new Vector2(toX, 300));
		GameScene.Wait(0.1f);
	}

	static void OpenGacha()
	{
		GameScene.Click("PanelMainmenu/btnCollectionBall");
		// This swipes the opposite way to the one in CollectionEquipsTheCentredBall before the
		// gacha button is clicked.
		Swipe("panelCollectionBallListScrollView", 200, 400);
		GameScene.Click("PanelCollection/btnGacha");
	}

	[Fact]
	public void CollectionEquipsTheCentredBall()
	{
		StartWith(() => Balls("[101,102]"));
		GameScene.Click("PanelMainmenu/btnCollectionBall");
		Assert.True(Active<PanelCollection>());
		Assert.Contains("Soccer Ball", Labels<PanelCollection>());
		// The centred collection, the ball's own, jumps up.
		var jumps = TestGame.Panel<PanelCollection>().GetComponentsInChildren<JumpYObjectFromPositionY>();
		// Four collection slots; only the centred first one is raised, by 20.
		Assert.Equal(new[] { 20f, 0f, 0f, 0f }, jumps.Select(j => j._localPosition.y));

		// Swiping left centres the second ball, which start equips and saves as 102.
		Swipe("panelCollectionBallListScrollView", 400, 200);
		GameScene.Click("PanelCollection/btnStart");

		Assert.True(Active<PanelMainmenu>());
		Assert.Equal(102, Save.LoadInt(SaveData.SaveType.BallID_New));
		var texBall = TestGame.Panel<PanelMainmenu>().GetComponentsInChildren<UITexture>().First(t => t.name == "texBalls0");
		// The first ball texture on the main menu now shows ball 102's icon.
		Assert.Equal(ResourceManager.LoadBallIcon(CommonDefine.GetBall(102).assetId).name, texBall.mainTexture.name);
	}

	[Fact]
	public void RandomBallModeRerollsTheBallOnEachVisitOfTheMainMenu()
	{
		StartWith(() => Balls("[101,102,103,201,202]"));
		GameScene.Click("PanelMainmenu/btnCollectionBall");
		GameScene.Click("PanelCollection/btnRandom");
		Assert.True(Account.IsRandomBallMode);

		var chosen = new HashSet<int>();
		// Going back to the main phase six times must give more than one ball id, and every id
		// must be owned.
		for (int i = 0; i < 6; i++)
		{
			MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Main);
			GameScene.Wait(0.5f);
			chosen.Add(Account.CurrentBallId);
		}
		Assert.True(chosen.Count > 1);
		Assert.All(chosen, id => Assert.True(Account.IsMyBall(id)));
	}

	[Fact]
	public void GachaTakesGemsAndAddsABallOfTheCollection()
	{
		StartWith(() => Save.SaveInt(SaveData.SaveType.Gem, 120));
		int drawn = 0;
		Account.eventDrawBall += (id, isNew) => drawn = id;
		OpenGacha();
		// The gacha shows the prize panel together with the gem panel.
		Assert.True(Active<PanelWinPrize>() && Active<PanelGems2>());

		GameScene.Click("PanelWinPrize/btnDrawBallGem");
		GameScene.Wait(3);
		// One draw costs 50 gems, so 120 becomes 70.
		Assert.Equal(70, Save.LoadInt(SaveData.SaveType.Gem));
		Assert.True(Account.IsMyBall(drawn));
		Assert.Equal(1, CommonDefine.GetBall(drawn).collectionId);
		Assert.Contains(drawn.ToString(), Save.LoadString(SaveData.SaveType.BallList_New));
		Assert.Contains(Localization.Get(CommonDefine.GetBall(drawn).name), Labels<PanelWinPrize>());

		GameScene.Click("PanelWinPrize/btnDrawBallGem");
		// drawn is reset between clicks, so the asserts that follow show the third click drew
		// nothing: the second draw left 20 gems, which is too few, so the shop opens.
		drawn = 0;
		GameScene.Click("PanelWinPrize/btnDrawBallGem");
		Assert.Equal(20, Account.Gem);
		Assert.Equal(0, drawn);
		Assert.True(Active<PanelShop>());
	}

	[Fact]
	public void DrawingTheLastBallOfASetOpensTheSetAndCreditsItsReward()
	{
		StartWith(() =>
		{
			// The player owns 101 to 105; the loop below draws until 106 arrives.
			Balls("[101,102,103,104,105]");
			Save.SaveInt(SaveData.SaveType.Gem, 1000);
		});
		int coin = Account.Coin, boost = Account.Boost;
		Assert.False(Account.IsCollected(1));
		OpenGacha();
		// Up to 30 draws with 7 s each for the draw to play out, stopping as soon as 106 is owned.
		for (int i = 0; i < 30 && !Account.IsMyBall(106); i++)
		{
			GameScene.Click("PanelWinPrize/btnDrawBallGem");
			GameScene.Wait(7);
		}

		Assert.True(Account.IsCollected(1));
		Assert.Equal(1, Account.CollectionSetCount);
		Assert.True(Active<PanelCompleteSet>());
		Assert.Contains("Sports", Labels<PanelCompleteSet>());
		// Completing the set saves its coin and boost rewards on top of the values read before
		// drawing.
		Assert.Equal(coin + CommonDefine.BALL_COLLECTION_REWARD_COIN, Save.LoadInt(SaveData.SaveType.Coin));
		Assert.Equal(boost + CommonDefine.BALL_COLLECTION_REWARD_BOOST, Save.LoadInt(SaveData.SaveType.Boost));
	}

	static string Skill(int extendCount)
	{
		// Builds a one-skill list that starts now with a durationTime of 600 and the given extend
		// count; the tests compare durationTime against that 600.
		return "[{\"skillType\":2,\"startTime\":" + Utility.CurrentUtcTime() + ",\"durationTime\":600,\"value\":0.1,\"extendCount\":" + extendCount + "}]";
	}

	[Fact]
	public void ASavedSkillShowsInTheMainMenuAndExtendsForGems()
	{
		StartWith(() => Save.SaveString(SaveData.SaveType.PlayedBallCollectionSkill, Skill(0)));
		// A saved skill that is still running shows the remaining-time object.
		Assert.NotNull(GameScene.Find("skillRemainTimeObject"));

		GameScene.Click("btnTimeExtend");
		Assert.True(Active<PanelAbility>());
		GameScene.Click("PanelAbility/panelAbilitySlots0/btnExtend");

		// Extending from the first slot costs GEM_COLLECTION_EXTEND_TIME from the starting 30
		// gems.
		Assert.Equal(30 - CommonDefine.GEM_COLLECTION_EXTEND_TIME, Save.LoadInt(SaveData.SaveType.Gem));
		var skill = Account.PlayedBallCollectionBonusSkillList.Single();
		Assert.Equal(1, skill.extendCount);
		Assert.True(skill.durationTime > 600);
		// The extension raises the count and the duration, and the change is written back to the
		// saved string.
		Assert.Contains("\"extendCount\":1", Save.LoadString(SaveData.SaveType.PlayedBallCollectionSkill));
	}

	[Fact]
	public void ASkillExtendedToTheLimitExtendsNoMore()
	{
		StartWith(() => Save.SaveString(SaveData.SaveType.PlayedBallCollectionSkill, Skill(CommonDefine.BALL_COLLECTION_SKILL_EXTEND_COUNT_MAX)));
		GameScene.Click("btnTimeExtend");
		// At the extend limit the slot has no extend button.
		Assert.Null(GameScene.Find("PanelAbility/panelAbilitySlots0/btnExtend"));

		var skill = Account.PlayedBallCollectionBonusSkillList.Single();
		// A direct call is refused as well: gems, duration and count stay as they were.
		Account.ExtendBallCollectionBonusSkillTime(skill);
		Assert.Equal(30, Account.Gem);
		Assert.Equal(600, skill.durationTime);
		Assert.Equal(CommonDefine.BALL_COLLECTION_SKILL_EXTEND_COUNT_MAX, skill.extendCount);
	}

	[Fact]
	public void SignInFillsTheRankingsAndLogoutReturnsToTheOfflinePage()
	{
		StartWith(() =>
		{
			Save.SaveInt(SaveData.SaveType.WeeklyHighScore, 42);
			// The weekly best is stamped now, so it still counts for the current week.
			Save.SaveInt(SaveData.SaveType.WeeklyHighScoreTime, Utility.CurrentUtcTime());
		}, "200001:Alice:150;200002:Bob:90");
		Assert.Contains("42", Labels<PanelMainmenu>());

		// SendMessage calls the button's OnClick directly; the loading panel stays up until login
		// completes.
		GameScene.Find("btnFacebookLogin").SendMessage("OnClick");
		Assert.True(Active<PanelLoadingFB>());
		GameScene.Wait(1);

		var platform = MonoSingletonNoCreate<PlatformManager>.Instance;
		Assert.True(platform.IsLogin && !Active<PanelLoadingFB>());
		// After login, users are ordered by weekly rank: the two friends by score, then the local
		// player.
		Assert.Equal(new[] { "Alice", "Bob", "Player" }, platform.ListGameUserInfo.OrderBy(u => u.weeklyRank).Select(u => u.name));
		Assert.Contains("150", Labels<PanelMainmenu>());

		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Setting);
		GameScene.Wait(1);
		// Logging out from settings goes through a confirmation message.
		GameScene.Click("PanelSettings/btnFacebook");
		Assert.True(Active<PanelMessage>());
		GameScene.Click("PanelMessage/btnOk");
		Assert.False(platform.IsLogin);

		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Main);
		GameScene.Wait(1);
		Assert.NotNull(GameScene.Find("btnFacebookLogin"));
		// Back on the main menu, the login button returns and no friend entry is left.
		Assert.DoesNotContain("Alice", Labels<PanelMainmenu>());
	}

	[Fact]
	public void RankingsSortUsersWithoutARankAfterTheRankedOnes()
	{
		var ranked = new GameUserInfo { name = "ranked", weeklyScore = 10, allTimeScore = 10, weeklyRankAvailable = true, allTimeRankAvailable = true, collectionRankAvailable = true };
		var unranked = new GameUserInfo { name = "unranked", weeklyScore = 50, allTimeScore = 50, collectionSetCount = 5 };
		// The ranked user has lower scores and no sets, yet each of the three comparisons puts it
		// first, so having a rank decides before any score.
		foreach (Comparison<GameUserInfo> sort in new Comparison<GameUserInfo>[] { GameUserInfo.SortWeeklyRank, GameUserInfo.SortAllTimeRank, GameUserInfo.SortCollectionRank })
		{
			var users = new List<GameUserInfo> { ranked, unranked };
			users.Sort(sort);
			Assert.Equal(new[] { "ranked", "unranked" }, users.Select(u => u.name));
		}
	}

	[Fact]
	public void LastWeeksRewardShowsOnceAndIsCreditedOnce()
	{
		StartWith(SignedIn, "200001:Alice:150", "100000:200;200001:150");
		Assert.True(Active<PanelWeeklyReward>());
		// The last-week reward is credited at start, bringing the account to 600 coins and 33
		// gems.
		Assert.Equal(600, Account.Coin);
		Assert.Equal(33, Account.Gem);

		GameScene.Click("PanelWeeklyReward/btnClose");
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Main);
		GameScene.Wait(1);
		// A second visit to the main menu neither shows the reward nor credits it again.
		Assert.False(Active<PanelWeeklyReward>());
		Assert.Equal(600, Save.LoadInt(SaveData.SaveType.Coin));
	}

	[Fact]
	public void InviteShowsInvitableFriendsAndClosesOnceSent()
	{
		// Friends given without scores are the ones offered for invitation.
		StartWith(SignedIn, "300001:Carol;300002:Dave");
		Assert.True(Active<PanelInvite>());
		Assert.Contains("Carol", Labels<PanelInvite>());

		// TestGame.Printed captures the output of the click, and the invite names the first
		// friend's id.
		string printed = TestGame.Printed(() => GameScene.Click("PanelInvite/btnInvite"));
		Assert.Contains("300001", printed);
		GameScene.Wait(0.5f);
		Assert.False(Active<PanelInvite>());
		// Once the invite is sent, the panel closes and the account stops offering it.
		Assert.False(Account.IsShowInvite);
	}

	[Fact]
	public void LeaderboardButtonOpensTheLeaderboard()
	{
		StartWith(null);
		Assert.True(GameScene.Find("btnGameCenter").GetComponent<UIButton>().isEnabled);
		// The enabled button's click prints a leaderboard request.
		Assert.Contains("leaderboard", TestGame.Printed(() => GameScene.Click("btnGameCenter")));
	}

	[Fact]
	public void CollectionShareCapturesAndShares()
	{
		StartWith(null);
		GameScene.Click("PanelMainmenu/btnCollectionBall");
		string printed = TestGame.Printed(() =>
		{
			GameScene.Click("PanelCollection/btnShare");
			GameScene.Wait(1);
		});
		// After a second, the share has printed the localized Share_Collection text and is no
		// longer sharing.
		Assert.Contains(Localization.Get("Share_Collection"), printed);
		Assert.False(MonoSingletonNoCreate<ShareManager>.Instance.IsSharing);
	}

	[Fact]
	public void TheWeeklyBestResetsWhenANewWeekStarts()
	{
		StartWith(null);
		// Seconds since the Unix epoch at the current week's start, the same unit
		// WeeklyHighScoreTime is saved in.
		int weekStart = (int)(MonoSingletonNoCreate<PlatformManager>.Instance.CurrentWeeklyStartTime - new DateTime(1970, 1, 1)).TotalSeconds;
		Account.SetUserWeeklyBestRecord(77);
		Assert.Equal(77, Account.WeeklyBestScore);

		// A stamp one second before the week starts makes the saved best belong to last week, so
		// reading WeeklyBestScore gives 0 and also clears the saved value.
		Save.SaveInt(SaveData.SaveType.WeeklyHighScoreTime, weekStart - 1);
		Assert.Equal(0, Account.WeeklyBestScore);
		Assert.Equal(0, Save.LoadInt(SaveData.SaveType.WeeklyHighScore));
	}
}
