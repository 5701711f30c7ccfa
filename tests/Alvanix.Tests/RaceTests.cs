using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>Boots the game with its files downloaded, then starts the solo race as course select does.</summary>
	static Game ToRace(int course, int car = 0)
	{
		var game = new Game();
		var gm = GameManager.I;
		gm.AppendFileManager.Load("0");
		game.RunUntil(() => !gm.IsBusy, 60f);
		gm.JumpFadeScene(eScene.RaceSolo, new SingleRaceSceneData(course, car));
		game.RunUntil(() => Application.loadedLevelName == "RaceSolo" && !gm.isChangingScene, 60f);
		return game;
	}

	[Fact]
	public void SoloRaceRunsFromCountdownToResult()
	{
		using (var game = ToRace(0))
		{
			var rm = Object.FindObjectOfType<RaceManager>();
			game.RunUntil(() => rm.Player != null && rm.Player.IsOnRace, 30f);
			game.RunUntil(() => !rm.Player.IsOnRace, 60f);
			game.Run(5f);
			System.Console.WriteLine(pumpkin.SwfHost.Dump());
			foreach (var e in Debug.Exceptions) System.Console.WriteLine(e);
			Assert.Empty(Debug.Exceptions);
		}
	}
}
