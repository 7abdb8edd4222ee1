/*
 * Checks that PhaseManager applies a requested phase on the following frame, deactivating the old
 * phase object and activating the new one.
 */
using UnityEngine;
using Xunit;

public class CoreTests
{
	[Fact]
	public void PhaseManagerLeavesOnePhaseAndEntersTheNextAFrameLater()
	{
		TestGame.CleanData();
		GameScene.Build();
		Host.Step();
		var phases = MonoSingletonNoCreate<PhaseManager>.Instance;
		Assert.Equal((int)PhaseManager.Phase.Initialize, phases.CurrentPhase);
		var initialize = Object.FindObjectOfType<PhaseInitialize>();

		phases.ChangePhase(PhaseManager.Phase.Setting);
		// Right after ChangePhase the phase is still Initialize; one Host.Step switches it.
		Assert.Equal((int)PhaseManager.Phase.Initialize, phases.CurrentPhase);
		Host.Step();

		Assert.Equal((int)PhaseManager.Phase.Setting, phases.CurrentPhase);
		Assert.False(initialize._activeSelf);
		Assert.True(Object.FindObjectOfType<PhaseSetting>()._activeSelf);
	}
}
