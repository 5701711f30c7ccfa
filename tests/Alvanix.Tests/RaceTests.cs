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
	public void TutorialExplore()
	{
		using (var game = new Game())
		{
			var gm = GameManager.I;
			gm.AppendFileManager.Load("0");
			game.RunUntil(() => !gm.IsBusy, 60f);
			gm.JumpFadeScene(eScene.Tutorial);
			game.RunUntil(() => Application.loadedLevelName == "Tutorial" && !gm.isChangingScene, 60f);
			var rm = Object.FindObjectOfType<RaceManager>();
			game.RunUntil(() => rm.Player != null && rm.Player.IsOnRace, 30f);
			var p = rm.Player;
			for (int i = 0; i < 40 && p.IsOnRace; i++)
			{
				System.Console.WriteLine("t={0:f1} z={1:f1} x={2:f2} v={4:f1} wp={5}/{6} score={7} coins={8} mode={9} remain={11:f1}", Time.time, p.transform.position.z, p.transform.position.x, p.transform.position.y, p.Driver.Speed, p.Driver.AIDriver.currentWaypoint, p.Driver.AIDriver.waypoints.Count, p.Score, p.GetCoinNum, p.Driver.DriveType, p.Driver.IsGround, p.TimeRemain);
				game.Run(0.5f);
			}
			System.Console.WriteLine(pumpkin.SwfHost.Dump());
			game.Run(5f);
			System.Console.WriteLine(pumpkin.SwfHost.Dump());
			foreach (var e in Debug.Exceptions) System.Console.WriteLine(e);
		}
	}

	[Fact]
	public void SoloRaceRunsFromCountdownToResult()
	{
		using (var game = ToRace(0))
		{
			var rm = Object.FindObjectOfType<RaceManager>();
			game.RunUntil(() => rm.Player != null && rm.Player.IsOnRace, 30f);
			var p = rm.Player;
			for (int i = 0; i < 40 && p.IsOnRace; i++)
			{
				System.Console.WriteLine("t={0:f1} z={1:f1} x={2:f2} y={3:f2} v={4:f1} wp={5}/{6} score={7} coins={8} scale={9} ground={10} remain={11:f1}", Time.time, p.transform.position.z, p.transform.position.x, p.transform.position.y, p.Driver.Speed, p.Driver.AIDriver.currentWaypoint, p.Driver.AIDriver.waypoints.Count, p.Score, p.GetCoinNum, p.ScoreScale, p.Driver.IsGround, p.TimeRemain);
				game.Run(0.5f);
			}
			System.Console.WriteLine(pumpkin.SwfHost.Dump());
			game.Run(5f);
			System.Console.WriteLine(pumpkin.SwfHost.Dump());
			foreach (var e in Debug.Exceptions) System.Console.WriteLine(e);
			Assert.Empty(Debug.Exceptions);
		}
	}
}
