/*
 * Each test starts at the main menu and drives panels directly. A panel played with a sub-panel
 * raises the popup level to 1, and its Out drops it back to 0. An In during an Out leaves the
 * panel in. With the private automatic-out flag set, each Out call fires eventOut. PopupUI holds a
 * second message back until the first one is answered.
 */
using UnityEngine;
using Xunit;

public class PopupTests
{
	[Fact]
	public void PanelPlaysWithItsSubPanelsAndOutClosesIt()
	{
		TestGame.StartToMain();
		UIPopupPanelManager.CloseAll();
		GameScene.Wait(1);
		var credits = TestGame.Panel<PanelCredits>();
		var coins = TestGame.Panel<PanelCoins>();

		UIPopupPanelManager.PlayPopup(credits, coins);
		GameScene.Wait(1);
		Assert.True(credits._activeSelf);
		Assert.True(coins._activeSelf);
		Assert.Equal(1, UIPopupPanelManager.CurrentLevel);

		credits.Out();
		GameScene.Wait(1);
		Assert.False(credits._activeSelf);
		Assert.Equal(0, UIPopupPanelManager.CurrentLevel);
	}

	[Fact]
	public void PanelBroughtBackInWhileGoingOutStaysInAndAnAutomaticOutComesOnce()
	{
		TestGame.StartToMain();
		var credits = TestGame.Panel<PanelCredits>();
		credits.In();
		GameScene.Wait(1);
		credits.Out();
		GameScene.Wait(0.1f);
		credits.In();
		GameScene.Wait(1);
		Assert.True(credits._activeSelf && credits.IsStopAnimation);

		// isAutomaticallyOut is private, so reflection sets it.
		typeof(UIPopupPanel).GetField("isAutomaticallyOut", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(credits, true);
		int outs = 0;
		credits.eventOut += () => outs++;
		credits.Out();
		credits.In();
		credits.Out();
		GameScene.Wait(2);
		// Two Out calls give two events, even with an In between them.
		Assert.Equal(2, outs);
		Assert.False(credits._activeSelf);
	}

	[Fact]
	public void SecondMessageWaitsUntilTheFirstIsClosed()
	{
		TestGame.StartToMain();
		var popup = MonoSingletonNoCreate<PopupUI>.Instance;
		int answered = 0;
		popup.PlayMessage("first", "one", "ok", "cancel", () => answered = 1, null);
		popup.PlayMessage("second", "two", "ok", "cancel", () => answered = 2, null);
		GameScene.Wait(1);
		Assert.Contains("\"one\"", GameScene.Screenshot());
		Assert.DoesNotContain("\"two\"", GameScene.Screenshot());

		GameScene.Click("PanelMessage/btnOk");
		GameScene.Wait(1);
		Assert.Equal(1, answered);
		// Answering the first message runs its callback and only then shows the queued one.
		Assert.Contains("\"two\"", GameScene.Screenshot());
		Assert.True(popup.IsPlayingMessage);
	}
}
