using UnityEngine;
using Xunit;

public class CoreTests
{
	[Fact]
	public void SaveDataKeepsValuesInThePlayerPrefsFile()
	{
		TestGame.CleanData();
		new SaveData().SaveInt(SaveData.SaveType.Coin, 123);

		Host.Reset();
		Assert.Equal(123, new SaveData().LoadInt(SaveData.SaveType.Coin));
	}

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
		Assert.Equal((int)PhaseManager.Phase.Initialize, phases.CurrentPhase);
		Host.Step();

		Assert.Equal((int)PhaseManager.Phase.Setting, phases.CurrentPhase);
		Assert.False(initialize._activeSelf);
		Assert.True(Object.FindObjectOfType<PhaseSetting>()._activeSelf);
	}

	[Fact]
	public void ObjectPoolHandsOutItsClonesInTurn()
	{
		TestGame.CleanData();
		ObjectPool pool = null;
		Host.BuildScene(() =>
		{
			pool = new GameObject("Pool").AddComponent<ObjectPool>();
			pool.poolCount = 3;
			pool.originalObject = new GameObject("Original");
		});

		var first = pool.GetObject();
		Assert.NotSame(pool.originalObject, first);
		Assert.Equal(pool.transform, first.transform.parent);
		Assert.NotSame(first, pool.GetObject());
		pool.GetObject();
		Assert.Same(first, pool.GetObject());
	}
}
