using UnityEngine;
using Xunit;

public class ResultTests
{
	static void ToResult(int score)
	{
		TestGame.StartToMain();
		var account = MonoSingletonNoCreate<AccountManager>.Instance;
		account.PlayGame();
		account.EndGame(score);
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Result);
		GameScene.Wait(2);
	}

	[Fact]
	public void Probe()
	{
		var w = new System.IO.StringWriter(); System.Console.SetOut(w);
		ToResult(12);
		w.Write(GameScene.Screenshot());
		foreach (var c in System.IO.File.ReadAllLines("/tmp/probe-cmds.txt"))
		{
			w.WriteLine("> " + c);
			if (c.StartsWith("coin")) MonoSingletonNoCreate<AccountManager>.Instance.SetCoin(int.Parse(c.Substring(5)));
			else if (c.StartsWith("ball")) { var a = MonoSingletonNoCreate<AccountManager>.Instance; a.UpdateMyBall(new System.Collections.Generic.List<int>(a.BallList) { int.Parse(c.Substring(5)) }, a.CurrentBallId); }
			else if (c.StartsWith("save")) { var p = c.Split(' '); Singleton<SaveData>.Instance.SaveInt((SaveData.SaveType)System.Enum.Parse(typeof(SaveData.SaveType), p[1]), int.Parse(p[2])); }
			else if (c.StartsWith("wait")) GameScene.Wait(float.Parse(c.Substring(5)));
			else GameScene.Click(c.Substring(6));
			w.Write(GameScene.Screenshot());
		}
		System.IO.File.WriteAllText("/tmp/result-probe.txt", w.ToString());
	}
}
