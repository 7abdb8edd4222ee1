using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a clean data folder and a new scene built by the example's own code.
public static class TestGame
{
	public static void CleanData()
	{
		// A new folder per call keeps each test's saves apart. Tests share static singletons and
		// this variable, so they run one at a time.
		string folder = Path.Combine(Path.GetTempPath(), "bouncingball-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("BOUNCINGBALL_DATA", folder);
		Host.Reset();
	}

	// A new player's game from its start to the main menu.
	public static void StartToMain()
	{
		CleanData();
		GameScene.Build();
		GameScene.Wait(10);
	}

	public static T Panel<T>() where T : UIPopupPanel
	{
		return MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<T>();
	}

	// What the game printed while it played.
	public static string Printed(Action play)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		// The console is put back in finally, so a throwing play leaves output going to the
		// original writer.
		Console.SetOut(printed);
		try { play(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}
}
