using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The championship's end: Course_Jump, the jump cut-scene and its shake, Ranking and its
/// reward cars; and the offline jump demo (JumpMode).</summary>
public class JumpTests
{
	/// <summary>Boots, registers a player and waits for HomeMenu.</summary>
	/// <summary>Another player with the given record on the service.</summary>
	static void Rival(Game game, string name, long record)
	{
		var uuid = game.Post(UniShare.OpenPlatformBase.REGISTER_PLAYER, "nickname=" + name)["uuid"];
		game.Post(UniShare.OpenPlatformBase.REGISTER_RECORD, "uuid=" + uuid + "&record=" + record);
	}

	/// <summary>Sets the time server's race start (scene 11) so that the jump (race start, race
	/// length and jump wait) comes this many real seconds from now, and fetches the schedule as the
	/// garage did before the race.</summary>
	static void JumpIn(double seconds)
	{
		var system = GameManager.I.GameData.System;
		seconds -= (system.RaceTimeLimit + system.JumpWaitTime) / 1000.0;
		Game.ServerSettings["GAMESERVER_RACE_START"] = ((long)Math.Round((DateTime.UtcNow - Game.Server.StartTime).TotalSeconds + seconds)).ToString();
		ServerProcess.TimeServerContact.I.SyncrGetServerTimes();
	}

	/// <summary>Waits for the level to load.</summary>
	static void Entered(Game game, string level)
	{
		game.RunUntil(() => Application.loadedLevelName == level && !Application.isLoadingLevel, 10f);
	}

	static GameObject Cut(string name) { return GameObject.Find("Course_Jump").transform.Find(name).gameObject; }

	[Fact]
	public void CourseJumpPostsTheRecordRunsTheCutSceneCountsTheShakeAndGoesToRanking()
	{
		using (var game = Game.AtHome("Shaker"))
		{
			Rival(game, "Leader", 1);
			JumpIn(3);
			try
			{
				var tmp = GameManager.I.GameData.Temporary;
				tmp.ChampshipRanking = 2;
				tmp.ChampshipTime = 65432;
				GameManager.I.JumpFadeScene(eScene.Course_Jump);
				Entered(game, "Course_Jump");
				// Waiting for the jump time: the record is on the service and BPTL2 shows.
				game.RunUntil(() => GameObject.Find("BPTL2(Clone)") != null, 20f);
				game.Run(0.5f);
				Assert.Null(GameObject.Find("Course_Jump"));
				var top = game.Post(UniShare.OpenPlatformBase.TOTAL_RANK_GET, "")["ranking"] as Dictionary<string, object>[];
				Assert.Contains(top, r => ((Dictionary<string, object>)r["user"])["nickname"].ToString() == "Shaker");

				// At the jump time the cut-scene level comes in additively; Jumper shows until Door.
				Assert.Null(GameObject.Find("Jumper(Clone)"));
				for (var end = DateTime.UtcNow.AddSeconds(30); GameObject.Find("Jumper(Clone)") == null && DateTime.UtcNow < end; ) Engine.Step();
				Assert.True(ServerProcess.TimeServerContact.I.GetNowTime() >= ServerProcess.TimeServerContact.I.GetSceneTime(11));
				Assert.Equal("Course_Jump", Application.loadedLevelName);
				var scene = GameObject.Find("Course_Jump").GetComponent<Jump_scene>();
				Assert.False(scene.IconDelFlg);
				game.RunUntil(() => scene.IconDelFlg, 10f);
				game.Run(0.1f);
				Assert.Null(GameObject.Find("Jumper(Clone)"));
				Assert.Null(GameObject.Find("BPTL2(Clone)"));

				// The count-down, then ten seconds of shaking counted by ShakeManager and sent.
				game.RunUntil(() => Cut("UI_Count_Down").activeSelf, 60f);
				game.RunUntil(() => scene.shake.shakeFlg, 5f);
				Assert.True(Cut("Shake_Count_Down").activeSelf);
				for (int i = 0; scene.shake.shakeFlg; i++)
				{
					Host.Command(i % 2 == 0 ? "tilt 0 -2 0" : "tilt 0 -0.5 0");
					Engine.Step();
				}
				Host.Command("tilt 0 -1 0");
				Assert.Equal(21f, scene.shake.finishParam);
				var gauge = Cut("Shake_Count_Down").transform.Find("tamaru");
				Assert.Equal(scene.shake.serverCount / 21f, gauge.localScale.z, 3);
				Assert.True(scene.shake.serverCount > 0);
				// The cut-scene car's body glow has scrolled (FV2Illumination_jump).
				Assert.NotEqual(0f, Cut("FV2_LED_p01").transform.Find("Illum_Body_A").renderer.material.mainTextureOffset.x);
				var server = game.Post(UniShare.OpenPlatformBase.SEND_SHAKE, "count=0");
				int finish = Convert.ToInt32(server["finish"]);
				Assert.Equal(finish, scene.Shake_Result);

				// The result cut of the server's finish type, then Ranking.
				var result = new[] { null, "Result_Low", "Result_Mid", "Result_High" };
				game.RunUntil(() => Cut(result[finish]).activeSelf, 60f);
				Assert.True(Cut("Cut4_Cam_" + finish).activeSelf);
				Assert.Equal(1, new[] { 1, 2, 3 }.Count(n => Cut(result[n]).activeSelf));
				Assert.Equal(1f, Time.timeScale);
				Assert.Empty(Debug.Exceptions);
				game.RunUntil(() => Application.loadedLevelName == "Ranking", 10f);
			}
			finally { Game.ServerSettings.Remove("GAMESERVER_RACE_START"); }
		}
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void RankingShowsTheTopAndGrantsTheRewardCars(int champRank)
	{
		using (var game = Game.AtHome("Ranked" + champRank))
		{
			var user = GameManager.I.GameData.User;
			game.Post(UniShare.OpenPlatformBase.REGISTER_RECORD, "uuid=" + user.GUID + "&record=" + (70000 + champRank));
			int finish = Convert.ToInt32(game.Post(UniShare.OpenPlatformBase.SEND_SHAKE, "count=0")["finish"]);
			int[] rewards = { eCarID.RRRCAR1993, eCarID.RRRCAR9, eCarID.RRRCAR90, eCarID.LAZER };
			Assert.DoesNotContain(rewards, user.IsAvailableCar);
			GameManager.I.GameData.Temporary.ChampshipRanking = champRank;
			GameManager.I.JumpFadeScene(eScene.Ranking);
			Entered(game, "Ranking");

			// After the movie the list shows the service's top 100 with names and icons.
			game.RunUntil(() => pumpkin.SwfHost.Dump().Contains("Ranked" + champRank), 60f);
			// The icon camera (the level's "Camera") starts shifted by the list's overflow and scrolls back with it.
			var iconCamera = GameObject.Find("/Camera").transform;
			float y0 = iconCamera.position.y;
			Assert.NotEqual(0f, y0);
			game.Run(1f);
			Assert.InRange(Math.Abs(iconCamera.position.y), 0f, Math.Abs(y0) - 1f);
			var icons = UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Where(r => r.name == "icon(Clone)").ToList();
			Assert.Equal(Math.Min(100, UnityEngine.Object.FindObjectOfType<FV2>().GetTotal()), icons.Count);
			Assert.All(icons, r => Assert.NotNull(r.material.mainTexture));

			// The reward car of the finish type, the extra one for rank 1, then back to Loading.
			game.RunUntil(() => rewards.Any(user.IsAvailableCar), 60f);
			Assert.True(user.IsAvailableCar(rewards[finish - 1]));
			Assert.Equal(champRank == 1, user.IsAvailableCar(eCarID.LAZER));
			Assert.Equal(champRank == 1 ? 2 : 1, rewards.Count(user.IsAvailableCar));
			game.RunUntil(() => Application.loadedLevelName == "Loading", 30f);
			Assert.True(GameManager.I.LoadGameSaveData(0));
			Assert.True(GameManager.I.GameData.User.IsAvailableCar(rewards[finish - 1]));
			Assert.Empty(Debug.Exceptions);
		}
	}

	/// <summary>Waits for the JumpMode level opened on its own (as RobbyManager.LoadJumpScene does) to
	/// load its car and fade in.</summary>
	static JumpMode OpenDemo(Game game)
	{
		game.RunUntil(() => !Application.isLoadingLevel && UnityEngine.Object.FindObjectOfType<JumpMode>() != null);
		var demo = UnityEngine.Object.FindObjectOfType<JumpMode>();
		var im = demo.car.GetComponent<IlluminationManager>();
		game.RunUntil(() => im.IsReady && im.Body != null);
		game.Run(1.2f);
		return demo;
	}

	[Fact]
	public void JumpDemoTakesTheChosenCarJumpsOnATouchAndGoesHomeOrRestarts()
	{
		using (var game = Game.AtHome("Demo"))
		{
			GameManager.I.GameData.Temporary.UseIllumination = 4;
			Host.Command("level JumpMode");
			Entered(game, "JumpMode");
			var demo = OpenDemo(game);
			Assert.Equal(5, demo.car.GetComponent<IlluminationManager>().ID);
			var seen = new HashSet<string>();
			for (int run = 0; run < 6; run++)
			{
				var shown = Enumerable.Range(0, demo.transform.childCount).Select(demo.transform.GetChild).Where(t => t.gameObject.activeSelf).ToList();
				Assert.Empty(shown);
				Host.Command("tap 300 300");
				game.Run(0.1f);
				shown = Enumerable.Range(0, demo.transform.childCount).Select(demo.transform.GetChild).Where(t => t.gameObject.activeSelf).ToList();
				Assert.Equal(2, shown.Count);
				var cam = shown.Single(t => !t.name.Contains("level"));
				var jump = shown.Single(t => t.name.Contains("level"));
				Assert.Matches("^fv_jump_[12]_[AB]$", cam.name);
				Assert.Equal("fv_jump_level_" + cam.name[8] + "_anim", jump.name);
				Assert.Same(jump, demo.car.transform.parent);
				Assert.False(cam.GetChild(0).gameObject.activeSelf);
				game.Run(2.1f);
				Assert.True(cam.GetChild(0).gameObject.activeSelf);
				Assert.False(jump.GetChild(0).gameObject.activeSelf);
				seen.Add(cam.name);

				Host.Command("gui Restart");
				game.Run(0.1f);
				Assert.Equal("JumpMode", Application.loadedLevelName);
				demo = OpenDemo(game);
			}
			Assert.True(seen.Count > 1);
			Assert.Empty(Debug.Exceptions);
			Host.Command("gui Home");
			game.Run(0.1f);
			Assert.Equal("HomeMenu", Application.loadedLevelName);
			Assert.Null(UnityEngine.Object.FindObjectOfType<JumpMode>());
		}
	}

	/// <summary>Shakes every frame for the given seconds.</summary>
	static void Shake(float seconds)
	{
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			Host.Command(i % 2 == 0 ? "tilt 0 -2 0" : "tilt 0 -0.5 0");
			Engine.Step();
		}
		Host.Command("tilt 0 -1 0");
	}

	[Fact]
	public void ShakeCountsOnlyForOthersThanTheTopAndShowsFourWhenTheSendFails()
	{
		using (var game = Game.AtHome("Top"))
		{
			game.Post(UniShare.OpenPlatformBase.REGISTER_RECORD, "uuid=" + GameManager.I.GameData.User.GUID + "&record=0");
			var go = new GameObject("Platforms", typeof(FV2), typeof(ShakeManager));
			var shake = go.GetComponent<ShakeManager>();
			game.Run(0.5f);
			shake.shakeFlg = true;
			Shake(3.5f);
			Assert.Equal(0f, shake.finishParam);

			// Not the top: counted; with the service gone the gauge level is 4 and the finish type 1.
			GameManager.I.GameData.User.UserID = -1;
			var fresh = new GameObject("Shaker", typeof(ShakeManager)).GetComponent<ShakeManager>();
			game.Run(0.5f);
			fresh.shakeFlg = true;
			int port = Game.Server.Port;
			Game.Server.Stop();
			try
			{
				Shake(3f);
				Assert.True(fresh.finishParam > 0f);
				Assert.Equal(4, fresh.serverCount);
				Assert.Equal(1, fresh.finishType);
			}
			finally { Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null); }
		}
	}
}
