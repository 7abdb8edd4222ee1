/*
 * Drives the built game scene through the shop, result-screen and settings buttons, and checks how
 * gem, coin, boost and ball balances change in AccountManager and in the PlayerPrefs file.
 * BuyFromStore sets the StandInStore and GameServerStandIn flags before each tap to choose the
 * store and server outcome, then clears them. Every test begins from TestGame.StartToMain, either
 * directly or through ToResultWithSaleBall, which reaches the result screen and reads the offered
 * ball id from the panel.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// The getter reads the singleton on each access instead of caching it.
	/// </summary>
	static AccountManager Account { get { return MonoSingletonNoCreate<AccountManager>.Instance; } }

	// A value as written to the data folder's PlayerPrefs file.
	static string Saved(SaveData.SaveType type)
	{
		string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		// Each line is split on tabs, the second field is matched against the key and the third is
		// returned, so a type with no saved line gives null.
		var line = File.ReadAllLines(file).Select(l => l.Split('\t')).FirstOrDefault(p => p[1] == "SaveData_" + type);
		return line == null ? null : line[2];
	}

	static bool TouchDefenceOpen { get { return GameScene.Find("__PopupUI__InputDefence") != null; } }

	static bool Active(string path) { return GameScene.Find(path) != null; }

	// Taps a store button: the store pays only when pay is set, the game server accepts only when accept is set.
	static void BuyFromStore(string button, bool pay, bool accept)
	{
		StandInStore.PayNext = pay;
		GameServerStandIn.AcceptPurchase = accept;
		try
		{
			Assert.True(GameScene.Click(button));
			GameScene.Wait(1);
		}
		finally
		{
			// Cleared in finally so that a failed click assertion still leaves later taps unpaid
			// and unaccepted.
			StandInStore.PayNext = false;
			GameServerStandIn.AcceptPurchase = false;
		}
	}

	// A game ended on the result screen, which offers a sale ball (the coin menu's own rules turned off).
	static int ToResultWithSaleBall(int score = 0)
	{
		TestGame.StartToMain();
		int level = CommonDefine.RESULT_COINMENU_SHOW_LEVEL;
		float rate = CommonDefine.RESULT_COINMENU_RATE;
		// Both statics are kept above and restored in finally, since otherwise they would carry
		// into later tests.
		CommonDefine.RESULT_COINMENU_SHOW_LEVEL = 0;
		CommonDefine.RESULT_COINMENU_RATE = -1;
		try
		{
			Account.PlayGame();
			Account.EndGame(score);
			MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Result);
			GameScene.Wait(2);
			// A positive score sets a new best, and the record popup is dismissed before the
			// result panel is checked; ANewBestsResultOffersTheSaleBallAfterTheRecord takes this
			// path with 12.
			if (score > 0)
			{
				GameScene.Click("PanelPopupNewRecord/btnOk");
				GameScene.Wait(1);
			}
		}
		finally
		{
			CommonDefine.RESULT_COINMENU_SHOW_LEVEL = level;
			CommonDefine.RESULT_COINMENU_RATE = rate;
		}
		Assert.True(TestGame.Panel<PanelResult>()._activeSelf);
		// m_saleBallId is private, so it is read by reflection from the result panel.
		int ballId = (int)typeof(PanelResult).GetField("m_saleBallId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TestGame.Panel<PanelResult>());
		Assert.False(Account.IsMyBall(ballId));
		return ballId;
	}

	[Fact]
	public void CoinPackChargesItsGemPriceAndTooFewGemsSwitchToTheGemTab()
	{
		TestGame.StartToMain();
		// With 60 gems, the first coin2 purchase leaves 10, so coin2 costs 50; the second tap then
		// lacks gems, changes nothing and switches to the gem tab.
		Account.SetGem(60);
		int coins = Account.Coin;
		GameScene.Click("PanelCoins/btnAdd");
		Assert.True(TestGame.Panel<PanelShop>()._activeSelf);
		Assert.False(Active("PanelCoins/btnAdd"));

		GameScene.Click("PanelShop/objCoinShop/coin2/btnBuy");
		Assert.Equal(10, Account.Gem);
		Assert.Equal(coins + 5500, Account.Coin);
		Assert.Equal("10", Saved(SaveData.SaveType.Gem));
		Assert.Equal((coins + 5500).ToString(), Saved(SaveData.SaveType.Coin));

		GameScene.Click("PanelShop/objCoinShop/coin2/btnBuy");
		Assert.Equal(10, Account.Gem);
		Assert.Equal(coins + 5500, Account.Coin);
		Assert.True(Active("PanelShop/objGemShop"));
		Assert.False(Active("PanelShop/objCoinShop"));

		GameScene.Click("PanelShop/btnClose");
		GameScene.Wait(1);
		Assert.False(TestGame.Panel<PanelShop>()._activeSelf);
		Assert.True(Active("PanelCoins/btnAdd"));
		Assert.True(Active("PanelGems/btnAdd"));
	}

	[Fact]
	public void BoostTabBuysBoostsForGems()
	{
		TestGame.StartToMain();
		// 45 gems is exactly the boost2 price, so the balance drops to 0 and the following boost1
		// tap cannot be paid and opens the gem tab.
		Account.SetGem(45);
		int boosts = Account.Boost;
		GameScene.Click("PanelGems/btnAdd");
		GameScene.Click("PanelShop/btnBoostTab0");
		GameScene.Click("PanelShop/objBoostShop/boost2/btnBuy");
		Assert.Equal(0, Account.Gem);
		Assert.Equal(boosts + 5, Account.Boost);
		Assert.Equal((boosts + 5).ToString(), Saved(SaveData.SaveType.Boost));

		GameScene.Click("PanelShop/objBoostShop/boost1/btnBuy");
		Assert.Equal(boosts + 5, Account.Boost);
		Assert.True(Active("PanelShop/objGemShop"));
	}

	[Fact]
	public void UnpaidGemPurchaseCreditsNothingAndClosesTheTouchDefence()
	{
		TestGame.StartToMain();
		int gems = Account.Gem;
		int boosts = Account.Boost;
		GameScene.Click("PanelGems/btnAdd");
		// The store declines while the server would accept, so nothing is credited, yet the
		// touch-blocking popup and the purchasing state must still be cleared.
		BuyFromStore("PanelShop/objGemShop/gem2/btnBuy", false, true);
		Assert.Equal(gems, Account.Gem);
		Assert.Equal(boosts, Account.Boost);
		Assert.False(TouchDefenceOpen);
		Assert.False(MonoSingletonNoCreate<ShopManager>.Instance.IsPurchasing);
	}

	[Fact]
	public void PaidGemPurchaseCreditsGemsAndBonusBoostsOnceOnlyWhenTheServerAccepts()
	{
		TestGame.StartToMain();
		int gems = Account.Gem;
		int boosts = Account.Boost;
		GameScene.Click("PanelGems/btnAdd");
		// Paid but refused by the server leaves the balances unchanged, so the accepted purchase
		// below shows that the gems and the bonus boost arrive once.
		BuyFromStore("PanelShop/objGemShop/gem2/btnBuy", true, false);
		Assert.Equal(gems, Account.Gem);
		Assert.Equal(boosts, Account.Boost);
		Assert.False(TouchDefenceOpen);

		BuyFromStore("PanelShop/objGemShop/gem2/btnBuy", true, true);
		GameScene.Wait(1);
		Assert.Equal(gems + 550, Account.Gem);
		Assert.Equal(boosts + 1, Account.Boost);
		Assert.Equal((gems + 550).ToString(), Saved(SaveData.SaveType.Gem));
		// The screenshot text confirms that the gem label shows the new balance.
		Assert.Contains("labelGem=\"" + (gems + 550) + "\"", GameScene.Screenshot());
		Assert.False(TouchDefenceOpen);
		Assert.False(MonoSingletonNoCreate<ShopManager>.Instance.IsPurchasing);
	}

	[Fact]
	public void SaleBallIsOwnedOnlyWhenPaidAndAccepted()
	{
		int ballId = ToResultWithSaleBall();
		// The first tap is unpaid and leaves the ball unowned; the second is paid and accepted,
		// and the id must then appear in the saved BallList_New value.
		BuyFromStore("btnSaleBall", false, true);
		Assert.False(Account.IsMyBall(ballId));

		BuyFromStore("btnSaleBall", true, true);
		Assert.True(Account.IsMyBall(ballId));
		Assert.Contains(ballId.ToString(), Saved(SaveData.SaveType.BallList_New));
	}

	[Fact]
	public void ANewBestsResultOffersTheSaleBallAfterTheRecord()
	{
		Assert.NotEqual(-1, ToResultWithSaleBall(12));
	}

	[Fact]
	public void RestoreCreditsAPaidBallTheServerRefusedAtPurchase()
	{
		int ballId = ToResultWithSaleBall();
		BuyFromStore("btnSaleBall", true, false);
		Assert.False(Account.IsMyBall(ballId));
		int balls = Account.BallList.Count;

		GameScene.Click("btnSetting");
		GameScene.Wait(1);
		Assert.True(TestGame.Panel<PanelSettings>()._activeSelf);
		// The restore tap is not itself paid, so the ball credited here comes from the earlier
		// refused payment, and the count check shows it is added once.
		BuyFromStore("btnRestoreIap", false, true);
		Assert.True(Account.IsMyBall(ballId));
		Assert.Equal(balls + 1, Account.BallList.Count);
		Assert.False(TouchDefenceOpen);
	}
}
