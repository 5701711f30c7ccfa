using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>Boots the game with its files downloaded and the database loaded.</summary>
	static Game Boot()
	{
		var game = new Game();
		var gm = GameManager.I;
		gm.AppendFileManager.Load("0");
		game.RunUntil(() => !gm.IsBusy, 60f);
		return game;
	}

	/// <summary>Starts the solo race as course select does (Home_3.onButtonRace).</summary>
	static Game ToRace(int course, int car, System.Action<Game> beforeStart = null)
	{
		var game = Boot();
		var gm = GameManager.I;
		if (beforeStart != null) beforeStart(game);
		gm.JumpFadeScene(eScene.RaceSolo, new SingleRaceSceneData { courseNo = course, carID = car });
		game.RunUntil(() => Application.loadedLevelName == "RaceSolo" && !gm.isChangingScene, 60f);
		return game;
	}

	static RaceCar Started(Game game)
	{
		var rm = Object.FindObjectOfType<RaceManager>();
		game.RunUntil(() => rm.Player != null && rm.Player.IsOnRace, 30f);
		return rm.Player;
	}

	/// <summary>The text of a shown text field (or "" for a shown clip); null if not shown.</summary>
	static string Shown(string path)
	{
		foreach (var line in pumpkin.SwfHost.Dump().Split('\n'))
		{
			if (line == path) return "";
			if (line.StartsWith(path + ": ")) return line.Substring(path.Length + 2);
		}
		return null;
	}

	static int TimeBonus(float remain)
	{
		int ms = (int)(remain * 1000);
		return ms - ms % 100 + (ms % 100 >= 50 ? 100 : 0);
	}

	[Fact]
	public void SoloRaceCountsDownDrivesToTheGoalAndSavesTheClear()
	{
		const int before = 450000;
		using (var game = ToRace(2, 2, g => GameManager.I.GameData.User.TotalScore = before))
		{
			var rm = Object.FindObjectOfType<RaceManager>();
			game.RunUntil(() => Shown("ON_G_1/on_g_countdown_num_dtext") != null, 30f);
			// The chosen car (id 2 is the database's third car) and course (index 2 is Course03).
			var p = rm.Player;
			Assert.Equal(3, p.CarID);
			Assert.NotNull(p.GetComponent<IlluminationManager>().Body.GetComponent<FV2Illumination>());
			Assert.Equal(130f / 3.6f, p.Driver.maxSpeed, 3);
			Assert.Equal(3, rm.Course.StageNo);
			Assert.Equal("Guide Glow", Shown("ON_G_1/on_g_illumination_dtext"));
			Assert.Equal("COURSE 03 Bridge Run", Shown("ON_G_1/on_g_stage_dtext"));
			Assert.Equal("TARGET TIME 1:10", Shown("ON_G_1/on_g_target_time_dtext"));

			// 3-2-1 while the car stands at the start.
			var seen = new List<string>();
			game.RunUntil(() =>
			{
				var t = Shown("ON_G_1/on_g_countdown_num_dtext");
				if (t != null && (seen.Count == 0 || seen[seen.Count - 1] != t)) seen.Add(t);
				if (!p.IsOnRace) Assert.Equal(Vector3.zero, p.transform.position);
				return p.IsOnRace;
			}, 10f);
			Assert.Equal(new[] { "3", "2", "1" }, seen);
			// The course's gems spin (Gem_Roll) and their glow faces the camera (Gem_glow_billboard).
			var gem = GameObject.Find("GEM").transform;
			Assert.NotEqual(0f, gem.eulerAngles.y);
			Assert.NotEqual(Quaternion.identity, gem.Find("glow").rotation);
			Assert.Null(Shown("ON_G_1/on_g_countdown_num_dtext"));

			// The clock runs down on the HUD while the car drives forward.
			game.Run(1f);
			Assert.True(p.transform.position.z > 5f);
			Assert.Equal(p.TimeRemain.ToString("f1"), Shown("ON_G_1/on_g_time_num_dtext"));
			Assert.True(p.TimeRemain < 69.5f);

			game.RunUntil(() => !p.IsOnRace, 60f);
			float remain = p.TimeRemain;
			Assert.True(remain > 30f);
			Assert.Equal("", Shown("ON_G_1/on_g_cleared"));
			// The total counts up from the saved total by the time bonus.
			game.RunUntil(() => Shown("OF_5/of5_score") == before.ToString("#,0"), 10f);
			game.RunUntil(() => Shown("OF_5/of5_score") == (before + TimeBonus(remain)).ToString("#,0"), 10f);
			Assert.Equal(TimeBonus(remain).ToString("#,0"), Shown("OF_5/of5_timebonus"));
			Assert.Null(Shown("ON_G_1"));

			Assert.True(pumpkin.SwfHost.Press("of5_ok_btn"));
			game.RunUntil(() => Application.loadedLevelName == "HomeMenu" && !GameManager.I.isChangingScene, 30f);
			var user = GameManager.I.GameData.User;
			Assert.Equal(before + TimeBonus(remain), user.TotalScore);
			Assert.True(user.IsAvailableCourse(4));
			Assert.False(user.IsAvailableCourse(5));
			Assert.True(user.IsAvailableCar(5));   // Bridge Beam: clear course 3
			Assert.True(user.IsAvailableCar(12));  // Quick Ember: 30 s or more left
			Assert.False(user.IsAvailableCar(13)); // Slow Lantern: 180 s on a course
			Assert.True(user.IsAvailableCar(14));  // Gem Keeper: every gem taken (on a stage-clear goal)
			Assert.False(user.IsAvailableCar(15)); // Pure Line: no gem taken
			Assert.True(user.IsAvailableCar(18));  // Score Blaze: total 500,000, the highest total reached
			Assert.False(user.IsAvailableCar(17)); // Score Glint (100,000): only the last matching total counts

			user.TotalScore = 0;
			Assert.True(GameManager.I.LoadGameSaveData(0));
			Assert.Equal(before + TimeBonus(remain), GameManager.I.GameData.User.TotalScore);
			Assert.True(GameManager.I.GameData.User.IsAvailableCourse(4));
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Theory]
	[InlineData(25, 20)] // past the list: the last course
	[InlineData(-1, 1)]  // none chosen: CourseManager's own selection, the first
	public void CourseNumberOutsideTheListFallsBackToACourseOfTheList(int chosen, int loaded)
	{
		using (var game = ToRace(chosen, 0))
		{
			var rm = Object.FindObjectOfType<RaceManager>();
			game.RunUntil(() => Shown("ON_G_1/on_g_countdown_num_dtext") != null, 30f);
			Assert.Equal(loaded, rm.Course.StageNo);
			Assert.Equal(GameManager.I.Database.Course[loaded - 1].Name, Shown("ON_G_1/on_g_stage_dtext"));
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void RaceOverTheTargetTimeFailsWithoutBonusOrUnlocks()
	{
		using (var game = ToRace(0, 0, g => GameManager.I.Database.Course[0].TargetTime = 5))
		{
			// Tilted back all the way: the car brakes down to its slowest speed.
			Input.acceleration = new Vector3(0f, -0.9f, 0f);
			var p = Started(game);
			game.RunUntil(() => !p.IsOnRace, 60f);
			Input.acceleration = Vector3.zero;
			Assert.True(p.TimeRemain < 0f);
			Assert.Equal("", Shown("ON_G_1/on_g_faild"));
			Assert.Null(Shown("ON_G_1/on_g_cleared"));
			game.RunUntil(() => Shown("OF_5/of5_ok_btn") != null, 10f);
			game.Run(1f);
			Assert.Equal("0", Shown("OF_5/of5_timebonus"));
			Assert.Equal("0", Shown("OF_5/of5_score"));
			Assert.Equal(0, Object.FindObjectOfType<ItemManager>().CoinNum);
			// Without a linked account the share buttons do nothing.
			Assert.True(pumpkin.SwfHost.Press("of5_fw_btn"));
			Assert.True(pumpkin.SwfHost.Press("of5_tw_btn"));
			game.Run(0.5f);
			Assert.Null(Shown("SHARE_1"));
			Assert.True(pumpkin.SwfHost.Press("of5_ok_btn"));
			game.RunUntil(() => Application.loadedLevelName == "HomeMenu" && !GameManager.I.isChangingScene, 30f);
			var user = GameManager.I.GameData.User;
			Assert.Equal(0, user.TotalScore);
			Assert.False(user.IsAvailableCourse(2));
			Assert.False(user.IsAvailableCar(3));  // Harbor Runner: clear course 1
			Assert.False(user.IsAvailableCar(12));
			Assert.False(user.IsAvailableCar(14)); // every gem taken, but no clear
		}
	}

	[Fact]
	public void ItemsChangeTimeAndScoreAsTheirCodeSaysAndShowOnTheHud()
	{
		// Course01 uses its item layout Pattern1 (Pattern0 stays hidden); each item is worth 100, each
		// gem takes 1 s off the clock.
		using (var game = ToRace(0, 0))
		{
			var p = Started(game);
			float t0 = Time.time;
			System.Action<float> saved = s => Assert.InRange(Time.time - t0 - p.Time - s, -0.01f, 0.01f);
			var items = Object.FindObjectOfType<ItemManager>().transform;
			Assert.False(items.Find("Pattern0").gameObject.activeSelf);
			Assert.True(items.Find("Pattern1").gameObject.activeSelf);

			game.RunUntil(() => p.transform.position.z > 47f);
			Assert.Equal(2, p.GetCoinNum);
			Assert.Equal(200, p.Score);
			saved(2f);

			// Double: the score scale doubles for 5 s; the item stays, hidden, as the timer.
			game.RunUntil(() => p.ScoreScale == 2f);
			float doubled = Time.time;
			Assert.Equal(300, p.Score);
			Assert.Equal("DOUBLE", Shown("ON_G_1/race_gemtext"));
			Assert.False(GameObject.Find("DOUBLE").GetComponentInChildren<Renderer>().enabled);
			game.RunUntil(() => p.transform.position.z > 77f);
			Assert.Equal(3, p.GetCoinNum);
			Assert.Equal(500, p.Score);
			saved(4f);

			// Magnet: a "Magnet" trigger on the car pulls in the gems beside the road.
			game.RunUntil(() => p.transform.Find("Magnet") != null);
			Assert.Equal(700, p.Score);
			Assert.Equal("MAGNET", Shown("ON_G_1/race_gemtext"));
			game.RunUntil(() => p.transform.position.z > 125f);
			Assert.Equal(5, p.GetCoinNum);
			Assert.Equal(1100, p.Score);
			saved(8f);

			// Bomb: the gems within its range, off the car's path, are taken too.
			game.RunUntil(() => p.transform.position.z > 155f);
			Assert.Equal("BOMB", Shown("ON_G_1/race_gemtext"));
			Assert.Equal(8, p.GetCoinNum);
			Assert.Equal(1900, p.Score);
			saved(14f);
			Assert.Equal(0, Object.FindObjectOfType<ItemManager>().CoinNum);

			game.RunUntil(() => p.ScoreScale == 1f);
			Assert.InRange(Time.time - doubled, 4.9f, 5.1f);
			Assert.Null(GameObject.Find("DOUBLE"));
			Assert.Null(p.transform.Find("Magnet"));
			Assert.Null(Shown("ON_G_1/race_gemtext"));
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void TheDoubleIsTakenOnceThoughACourseOutPutsTheCarBackBeforeIt()
	{
		// Course01 tilted left for 14 s: a course-out puts the car back before the double within
		// its 5 s and it drives through it again; the scale doubles once and comes back to 1.
		using (var game = ToRace(0, 0))
		{
			var p = Started(game);
			float most = 1f;
			Input.acceleration = new Vector3(-0.6f, 0f, 0f);
			for (float t = 0; p.IsOnRace; t += Engine.FrameTime)
			{
				if (t >= 14f) Input.acceleration = Vector3.zero;
				Engine.Step();
				most = Mathf.Max(most, p.ScoreScale);
			}
			Assert.Equal(2f, most);
			Assert.Equal(1f, p.ScoreScale);
		}
	}

	[Fact]
	public void CourseOutPutsTheCarBackOnItsWaypoint()
	{
		using (var game = ToRace(0, 0))
		{
			var p = Started(game);
			var ai = p.Driver.AIDriver;
			// Off the left edge (no wall there): after recoverTime (1 s) in the air the car is put on
			// the waypoint it was heading for.
			game.Run(0.5f);
			Assert.True(p.Driver.IsGround);
			Input.acceleration = new Vector3(-0.5f, 0f, 0f);
			game.RunUntil(() => !p.Driver.IsGround, 10f);
			Input.acceleration = Vector3.zero;
			float off = Time.time;
			int wp = -1;
			Assert.True(p.transform.position.x < -8f);
			game.RunUntil(() => { if (p.Driver.IsGround) return true; wp = ai.currentWaypoint; return false; }, 5f);
			Assert.InRange(Time.time - off, 1f, 1.1f);
			Assert.InRange(wp, 0, ai.waypoints.Count - 1);
			Assert.Equal(0f, p.transform.position.x, 1);
			Assert.InRange(p.transform.position.z - ai.waypoints[wp].position.z, 0f, 1f);  // one frame's drive on
			Assert.True(p.IsOnRace);

			// Past the last waypoint (Single mode) it goes back to the first.
			game.RunUntil(() => p.transform.position.z > 130f, 10f);
			Input.acceleration = new Vector3(-0.8f, 0f, 0f);
			game.RunUntil(() => !p.Driver.IsGround, 10f);
			Input.acceleration = Vector3.zero;
			Assert.Equal(ai.waypoints.Count, ai.currentWaypoint);
			game.RunUntil(() => p.Driver.IsGround, 5f);
			Assert.InRange(p.transform.position.z - ai.waypoints[0].position.z, 0f, 1f);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void RankingOrdersTheCarsByWaypointThenDistance()
	{
		using (var game = ToRace(0, 0))
		{
			var rm = Object.FindObjectOfType<RaceManager>();
			var p = Started(game);
			// Two parked CPU cars beside the road, both still heading for the first waypoint (z 42).
			var near = Levels.RaceCarRoot("Near", RaceCar.Type.CPU);
			near.transform.position = new Vector3(-6f, 0f, 30f);
			var far = Levels.RaceCarRoot("Far", RaceCar.Type.CPU);
			far.transform.position = new Vector3(-6f, 0f, 100f);
			near.SetActive(true);
			far.SetActive(true);
			RaceCar a = near.GetComponent<RaceCar>(), b = far.GetComponent<RaceCar>();
			game.Run(0.05f);
			Assert.Equal(new[] { 3, 2, 1 }, new[] { rm.GetRank(p), rm.GetRank(a), rm.GetRank(b) });

			// On the same waypoint the car nearer the waypoint after it leads.
			game.RunUntil(() => rm.GetRank(p) == 2, 5f);
			Assert.Equal(0, p.Driver.AIDriver.currentWaypoint);
			Assert.True(p.transform.position.z > 25f);
			Assert.Equal(3, rm.GetRank(a));

			// A car past more waypoints leads whatever the distance.
			game.RunUntil(() => rm.GetRank(p) == 1, 5f);
			Assert.Equal(1, p.Driver.AIDriver.currentWaypoint);
			Assert.Equal(0, b.Driver.AIDriver.currentWaypoint);
			Assert.True(p.transform.position.z < 50f);
			Assert.Equal(2, rm.GetRank(b));
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void ResultSharesTheTextThroughTheLinkedAccounts()
	{
		using (var game = ToRace(0, 0, g => { Facebook.instance.Authorize(); Twitter.instance.Authorize(); }))
		{
			var shared = new List<string>();
			Facebook.instance.OnCallBack += r => shared.Add("facebook " + r.returnType);
			Twitter.instance.OnCallBack += r => shared.Add("twitter " + r.returnType);
			var p = Started(game);
			game.RunUntil(() => Shown("OF_5/of5_ok_btn") != null, 60f);
			game.Run(1f);
			string bonus = Shown("OF_5/of5_timebonus");

			// Facebook: the dialog replaces the result with the editable text; OK shares it.
			Assert.True(pumpkin.SwfHost.Press("of5_fw_btn"));
			game.Run(0.5f);
			Assert.Null(Shown("OF_5"));
			Assert.Equal("", Shown("SHARE_1"));
			Assert.Contains("[ COURSE 01 Harbor Lights ] TIME BONUS → " + bonus + " / TOTAL SCORE → " + bonus, GUI.Shown);
			Assert.True(pumpkin.SwfHost.Press("share_ok_btn"));
			game.Run(0.5f);
			Assert.Equal(new[] { "facebook Success" }, shared);
			Assert.Null(Shown("SHARE_1"));
			Assert.Equal("", Shown("OF_5"));

			// Twitter: cancel shares nothing; OK shares the tweet.
			Assert.True(pumpkin.SwfHost.Press("of5_tw_btn"));
			game.Run(0.5f);
			Assert.Contains("SELROZO FV2 / COURSE 01 Harbor Lights /  SCORE → " + bonus + " >>> http://promo.example/ #fv2", GUI.Shown);
			Assert.True(pumpkin.SwfHost.Press("share_cancel_btn"));
			game.Run(0.5f);
			Assert.Single(shared);
			Assert.DoesNotContain(GUI.Shown, t => t.Contains("SCORE"));
			Assert.True(pumpkin.SwfHost.Press("of5_tw_btn"));
			game.Run(0.5f);
			Assert.True(pumpkin.SwfHost.Press("share_ok_btn"));
			game.Run(0.5f);
			Assert.Equal(new[] { "facebook Success", "twitter Success" }, shared);
			Assert.Equal("RaceSolo", Application.loadedLevelName);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void TutorialDrivesItselfToTheSwitchPointThenRunsToTheGoal()
	{
		using (var game = Boot())
		{
			var gm = GameManager.I;
			Host.Command("level Tutorial");
			game.RunUntil(() => Application.loadedLevelName == "Tutorial" && !gm.isChangingScene, 60f);
			var p = Started(game);
			// Without scene data the first car (id 1) is loaded; Ready has filled the HUD.
			Assert.Equal(1, p.GetComponent<IlluminationManager>().ID);
			Assert.NotNull(p.GetComponent<IlluminationManager>().Body);
			Assert.Equal("", Shown("ON_G_1/on_g_tutorial_dtext"));
			Assert.NotNull(Shown("ON_G_1/on_g_time_num_dtext"));
			Assert.Equal(MirarixDriver.eDriveType.Auto, p.Driver.DriveType);

			game.RunUntil(() => p.Driver.DriveType == MirarixDriver.eDriveType.Manual, 10f);
			Assert.InRange(p.transform.position.z, 55f, 62f);
			game.RunUntil(() => !p.IsOnRace, 30f);
			Assert.True(p.Score > 0);
			Assert.Equal(p.Score.ToString("#,0"), Shown("ON_G_1/on_g_score_dtext"));
			Assert.Equal("Tutorial", Application.loadedLevelName);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void TippedForwardTheCarOutrunsDrivingOn()
	{
		using (var game = ToRace(0, 0))
		{
			// Driving on (tilt 0 -0.7) the car holds its top speed; tipped forward (tilt 0 0) it
			// accelerates past it.
			Input.acceleration = new Vector3(0f, -0.7f, 0f);
			var p = Started(game);
			game.Run(4f);
			Assert.Equal(p.Driver.maxSpeed * 3.6f, p.Driver.Speed, 1);
			Input.acceleration = Vector3.zero;
			game.Run(2f);
			Assert.True(p.Driver.Speed > p.Driver.maxSpeed * 3.6f * 1.2f);
		}
	}

	[Fact]
	public void SteeringCostsTheSameSpeedLeftOrRight()
	{
		using (var game = ToRace(0, 0))
		{
			// Braked to the floor speed, then coasting (tilt 0 -0.7) for 0.3 s at half lock left, then right.
			var p = Started(game);
			var speeds = new List<float>();
			foreach (float x in new[] { -0.425f, 0.425f })
			{
				Input.acceleration = new Vector3(0f, -0.9f, 0f);
				game.Run(0.5f);
				Input.acceleration = new Vector3(x, -0.7f, 0f);
				game.Run(0.3f);
				speeds.Add(p.Driver.Speed);
			}
			Input.acceleration = Vector3.zero;
			Assert.Equal(speeds[0], speeds[1], 2);
		}
	}

	/// <summary>A CPU car with the motor sound off (the driver's default), a car with no AI driver long in the air,
	/// and the mission check of a race with no player car.</summary>
	[Fact]
	public void RaceScriptsGoOnWithoutTheirOptionalParts()
	{
		using (var game = ToRace(0, 0))
		{
			var rm = Object.FindObjectOfType<RaceManager>();
			var p = Started(game);
			var quiet = Levels.RaceCarRoot("Quiet", RaceCar.Type.CPU);
			quiet.GetComponent<MirarixDriver>()._useMotorSound = false;
			quiet.transform.position = new Vector3(-6f, 0f, 100f);
			quiet.SetActive(true);
			var body = quiet.GetComponent<IlluminationManager>();
			body.Change(1);
			game.RunUntil(() => body.IsReady, 10f);
			quiet.GetComponent<MirarixDriver>().running = true;
			var loose = new GameObject("Loose", typeof(AIMotorMapping));
			var driver = loose.AddComponent<MirarixDriver>();
			driver.enabled = false;
			driver.running = true;
			loose.AddComponent<MirarixCourseOutRecovery>().recoverTime = 1f;
			game.Run(1.5f);
			Assert.True(quiet.transform.position.z > 101f);
			Assert.Equal(Vector3.zero, loose.transform.position);
			Assert.Empty(Debug.Exceptions);

			p.type = RaceCar.Type.CPU;
			Assert.Null(rm.Player);
			GameManager.I.MissionManager.CheckRace(rm);
		}
	}

	[Fact]
	public void TiltSteersTheCarWithDeadZoneRampAndGravityOrigin()
	{
		using (var game = ToRace(0, 0))
		{
			var mi = GameManager.I.MirarixInput;
			var user = GameManager.I.GameData.User;
			// X: dead zone 15, full at 70; Y: dead zone 5, full at 65; both from the origin (0, -50).
			Input.acceleration = new Vector3(0.1f, -0.52f, 0f);
			Assert.Equal(0f, mi.X);
			Assert.Equal(0f, mi.Y);
			Input.acceleration = new Vector3(0.425f, -0.15f, 0f);
			Assert.Equal(0.5f, mi.X, 3);
			Assert.Equal(0.5f, mi.Y, 3);
			Input.acceleration = new Vector3(-0.8f, -1.3f, 0f);
			Assert.Equal(-1f, mi.X);
			Assert.Equal(-1f, mi.Y);
			user.GravityOrigin = new Alvanix.rLib.rVector2i(40, -20);
			Input.acceleration = new Vector3(0.5f, 0.1f, 0f);
			Assert.Equal(0f, mi.X);
			Assert.Equal(25f / 60f, mi.Y, 3);
			user.GravityOrigin = new Alvanix.rLib.rVector2i(0, -50);

			// Inside the dead zone the car runs straight.
			Input.acceleration = new Vector3(0.1f, 0f, 0f);
			var p = Started(game);
			game.Run(1f);
			Assert.Equal(0f, p.transform.position.x, 3);
			Assert.Equal(0f, p.transform.eulerAngles.y, 3);

			// Tilted right it turns right until the wall on the right: the assist keeps it off the
			// wall, slowed to its dirt speed, and shows on the HUD.
			Input.acceleration = new Vector3(0.3f, 0f, 0f);
			game.Run(0.5f);
			float yaw = p.transform.eulerAngles.y;
			Assert.InRange(yaw, 1f, 10f);
			Assert.True(p.transform.position.x > 0f);
			Assert.Null(Shown("ON_G_1/on_g_drive_assist_active"));
			game.RunUntil(() => p.Driver.HitState == MirarixDriver.WallHit.Right, 10f);
			game.RunUntil(() => p.Driver.Speed < p.Driver.DirtSpeed * 3.6f + 0.1f, 3f);
			game.Run(0.2f);
			Assert.Equal(MirarixDriver.WallHit.Right, p.Driver.HitState);
			Assert.Equal("", Shown("ON_G_1/on_g_drive_assist_active"));
			Assert.InRange(p.transform.position.x, 5f, 10f);
			Assert.InRange(p.Driver.Speed, p.Driver.DirtSpeed * 3.6f - 0.1f, p.Driver.DirtSpeed * 3.6f + 0.1f);
			Input.acceleration = Vector3.zero;
			Assert.Empty(Debug.Exceptions);
		}
	}
}
