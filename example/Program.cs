// Starts the game and plays the player's commands from standard input (see README).
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds the scene and prints the first screen, then reads commands until input ends; blank lines
/// and lines starting with # are skipped without an echo, and every command that ran is followed by
/// a fresh screenshot.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameScene.Build();
		// Subscribed before the first step, so each main panel that comes in from then on is
		// logged as it enters.
		UIPopupPanelManager.eventInMainPanel += panel => Console.WriteLine("(" + panel.name + " in)");
		Host.Step();
		Console.Write(GameScene.Screenshot());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "wait":
					// Parsed with the invariant culture, so "wait 0.5" reads the same under any
					// system locale.
					GameScene.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "click":
					// Substring(5) drops only the word "click" and keeps the rest with its inner
					// spaces, so a caption of several words reaches Click whole.
					GameScene.Click(line.Trim().Substring(5).Trim());
					break;
				case "press":
				case "release":
					var target = GameScene.Find(words[1]);
					if (target == null)
					{
						Console.WriteLine("no active object " + words[1]);
						// continue skips the screenshot at the loop's end, as the unknown-command
						// case does.
						continue;
					}
					// A position needs both x and y, four words in all; with fewer the touch lands
					// at the screen centre, where Click also presses.
					var position = words.Length > 3
						? new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture))
						: new Vector2(Screen.width / 2, Screen.height / 2);
					if (words[0] == "press") GameScene.Press(target, position);
					else GameScene.Release(target, position);
					break;
				default:
					Console.WriteLine("unknown command " + words[0]);
					continue;
			}
			Console.Write(GameScene.Screenshot());
		}
	}
}
