/*
 * Starts a new game, buys coins, then rebuilds the scene on the same data to check that the run
 * count and the saved coins are read back.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesTheMainMenuAndASecondStartReadsTheSavedCoins()
	{
		TestGame.StartToMain();
		Assert.Equal((int)PhaseManager.Phase.Main, MonoSingletonNoCreate<PhaseManager>.Instance.CurrentPhase);
		Assert.True(TestGame.Panel<PanelMainmenu>()._activeSelf);
		Assert.Equal(1, Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.RunGameCount));
		int coins = MonoSingletonNoCreate<AccountManager>.Instance.Coin;
		MonoSingletonNoCreate<AccountManager>.Instance.BuyCoin(50);

		// Only Host.Reset is called, not CleanData, so BOUNCINGBALL_DATA still names the first
		// run's folder.
		Host.Reset();
		GameScene.Build();
		GameScene.Wait(10);
		Assert.Equal(2, Singleton<SaveData>.Instance.LoadInt(SaveData.SaveType.RunGameCount));
		Assert.Equal(coins + 50, MonoSingletonNoCreate<AccountManager>.Instance.Coin);
		Assert.Contains("labelCoin=\"" + (coins + 50) + "\"", GameScene.Screenshot());
	}
}
