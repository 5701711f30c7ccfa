using System;
using System.Collections.Generic;
using System.Linq;
using ServerProcess;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

public class ChampionshipTests
{
	/// <summary>Boots with no name, registers one and waits for the HomeMenu level.</summary>
	/// <summary>Seconds since the stand-in server started, plus the given offset, as a schedule setting.</summary>
	static string At(double offset)
	{
		return ((long)Math.Round((DateTime.UtcNow - Game.Server.StartTime).TotalSeconds + offset)).ToString();
	}

	/// <summary>Sets schedule settings for one test and puts the old values back on Dispose.</summary>
	sealed class Schedule : IDisposable
	{
		readonly Dictionary<string, string> _old = new Dictionary<string, string>();

		public Schedule Set(string name, string value)
		{
			if (!_old.ContainsKey(name)) _old[name] = Game.ServerSettings.TryGetValue(name, out var v) ? v : null;
			Game.ServerSettings[name] = value;
			return this;
		}

		public void Dispose()
		{
			foreach (var kv in _old)
				if (kv.Value == null) Game.ServerSettings.Remove(kv.Key);
				else Game.ServerSettings[kv.Key] = kv.Value;
		}
	}

	static GameObject MyCar()
	{
		return GameObject.FindGameObjectsWithTag("NetworkPlayer").FirstOrDefault(c => c.GetComponent<ThirdCarNetwork>().IsMyCar());
	}

	[Fact]
	public void OnlineRaceStartsAtTheServersRaceStartAndEndsInCourseJump()
	{
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			schedule.Set("GAMESERVER_JOIN_COUNT", "50");
			SetSchedule(schedule, -20, -10, 1);
			long raceStart = TimeServerContact.I.GetSceneTime(eDataCenterID.FV2_CourseJump);

			var robby = UnityEngine.Object.FindObjectOfType<RobbyManager>();
			robby.ProcessStart(RoomMode.Race);
			Assert.True(robby.ChangeStatePlayable());
			game.RunUntil(() => Application.loadedLevelName == "RaceMulti" && !GameManager.I.isChangingScene);
			int before = Debug.Exceptions.Count;

			// The car comes through Photon, owned by the local player, and the course is loaded.
			game.RunUntil(() => MyCar() != null && UnityEngine.Object.FindObjectOfType<RaceCourse>() != null);
			var car = MyCar().GetComponent<RaceCar>();
			Assert.True(car.GetComponent<PhotonView>().isMine);
			Assert.False(car.IsOnRace);
			Assert.Null(GameObject.Find("rpcam_1_cam"));

			// The race starts no earlier than the server's race start, and the HUD shows the
			// entrants and a rank among them.
			// (Frames are paced to the clock meanwhile, as the player runs them, so that the race
			// length the car counts in game time starts with the server's race start.)
			game.RunUntil(() => {
				System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000));
				return pumpkin.SwfHost.Dump().Contains("race_gemtext: 50 PLAYERS JOINED!");
			}, 60f);
			Assert.True(TimeServerContact.I.GetNowTime() >= raceStart);
			Assert.True(car.IsOnRace);
			Assert.Matches(@"on_g_position_num_dtext: \d+/50", pumpkin.SwfHost.Dump());

			// Past the first section the course switch swaps the scenery; steered right before the
			// goal, the car meets the course's right wall and still crosses the goal line.
			game.RunUntil(() => car.transform.position.z > 1900f, 117f);
			Input.acceleration = new Vector3(0.5f, 0f, 0f);
			game.RunUntil(() => car.GetComponent<MirarixDriver>().HitState == MirarixDriver.WallHit.Right, 10f);
			Input.acceleration = Vector3.zero;
			game.RunUntil(() => car.GetComponent<SkyChanger>().GoalCheck(), 117f);
			Assert.Null(GameObject.Find("scenery1"));
			Assert.NotNull(GameObject.Find("sky2"));
			// The start cameras have cut to the fourth (the count-down hidden) and the car has swapped the skies.
			Assert.NotNull(GameObject.Find("rpcam_st4"));
			Assert.Null(GameObject.Find("CountDown321"));
			Assert.NotNull(GameObject.Find("rp_sky_after"));
			Assert.Null(GameObject.Find("rp_sky_before"));
			// The screen cameras have cut to the second one as the car passed.
			Assert.NotNull(GameObject.Find("rpcam_2_cam"));
			Assert.Null(GameObject.Find("rpcam_2_precam"));
			// At the goal the car's race is over and the camera rises.
			game.Run(1f);
			Assert.False(car.IsOnRace);
			Assert.True(Camera.main.transform.position.y > 3.5f);

			// The race ends, the record goes to the service, and the
			// game moves on to the jump.
			game.RunUntil(() => Application.loadedLevelName == "Course_Jump", 200f);
			var temp = GameManager.I.GameData.Temporary;
			Assert.Equal(1, temp.ChampshipRanking);
			Assert.InRange(temp.ChampshipTime, 10000, 117000);
			Assert.False(temp.JoinFlg);
			Assert.Equal(ChampSeq.NOT_JOIN, GameManager.I.GameData.User.ChampshipJoinFlag);
			Assert.True(GameManager.I.GameData.User.IsAvailableCar(0x13));
			var www = new WWW(UniShare.OpenPlatformBase.MY_TOTAL_RANK_GET + "?uuid=" + GameManager.I.GameData.User.GUID);
			game.RunUntil(() => www.isDone);
			var reply = UniShare.Json.JsonReader.Deserialize<Dictionary<string, object>>(www.text);
			Assert.True(Convert.ToInt32(reply["rank"]) >= 1, www.text);
			Assert.Equal("", PlayerPrefs.GetString("playerName"));
			Assert.Empty(Debug.Exceptions.Skip(before));
		}
	}

	/// <summary>Sets the event schedule (seconds from now) and waits until the game has it.</summary>
	static void SetSchedule(Schedule schedule, double deadline, double movie, double race)
	{
		SetSchedule(schedule, -60, deadline, movie, race);
	}

	/// <summary>The same with the entry opening too; null leaves a time unscheduled.</summary>
	static void SetSchedule(Schedule schedule, double? entry, double? deadline, double? movie, double? race)
	{
		Func<string, double?, long> set = (name, offset) => {
			schedule.Set(name, offset.HasValue ? At(offset.Value) : "off");
			return offset.HasValue ? (long)(Game.Server.StartTime.AddSeconds(long.Parse(Game.ServerSettings[name])) - TimeServerContact.Jan1st1970).TotalMilliseconds : 0;
		};
		long e = set("GAMESERVER_ENTRY_OPEN", entry), d = set("GAMESERVER_APP_DEADLINE", deadline);
		long m = set("GAMESERVER_MOVIE_START", movie), r = set("GAMESERVER_RACE_START", race);
		// Fetches the schedule again once a fetch under way (a scene's Awake starts one) has ended.
		var t = TimeServerContact.I;
		for (int i = 0; ; i++)
		{
			System.Threading.Thread.Sleep(100);
			t.SyncrGetServerTimes();
			if (Math.Abs(t.GetSceneTime(1) - e) < 2 && Math.Abs(t.GetAppDeadline() - d) < 2
				&& Math.Abs(t.GetMovieStart() - m) < 2 && Math.Abs(t.GetSceneTime(eDataCenterID.FV2_CourseJump) - r) < 2) break;
			Assert.True(i < 20, "schedule not fetched");
		}
	}

	/// <summary>From the first garage visit: the new-car dialog, then the championship's check and join dialogs.</summary>
	static Garage_3 Join(Game game)
	{
		Assert.True(pumpkin.SwfHost.Press("I1_ok_btn"));
		game.RunUntil(() => pumpkin.SwfHost.Dump().Contains("A_4_1/a41_champship2_btn/next_race: NEXT RACE"));
		var garage = UnityEngine.Object.FindObjectOfType<Garage_3>();
		Assert.True(pumpkin.SwfHost.Press("a41_champship2_btn"));
		game.RunUntil(() => pumpkin.SwfHost.Dump().Contains("C_1/c1_join_btn"));
		Assert.True(pumpkin.SwfHost.Press("c1_join_btn"));
		game.Run(0.5f);
		return garage;
	}

	[Fact]
	public void JoinCountsDownPlaysTheEventMovieAndHandsOverToTheRace()
	{
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			SetSchedule(schedule, 6, 8, 12);

			// The garage offers the championship in the entry window; its join dialog starts the
			// Photon room.
			var garage = Join(game);
			var robby = UnityEngine.Object.FindObjectOfType<RobbyManager>();
			Assert.True(GameManager.I.GameData.Temporary.JoinFlg);
			Assert.True(robby.IsPlayable());
			Assert.True(PhotonNetwork.offlineMode);
			Assert.Equal("Racer", PhotonNetwork.playerName);
			Assert.Single(PhotonNetwork.playerList);
			Assert.Equal(ChampSeq.SET_JOIN, GameManager.I.GameData.User.ChampshipJoinFlag);
			Assert.True(pumpkin.SwfHost.Press("c2_ok_btn"));

			// The garage counts down to the event and plays the event movie at its start.
			game.RunUntil(() => pumpkin.SwfHost.Dump().Contains("A_4_1/a41_champship3_btn/nextrace: NEXT RACE 00:00:0"));
			game.RunUntil(() => garage.movieObject.IsPlaying, 6000f);
			Assert.Equal("fv2_video2", garage.movieObject.GetComponentInChildren<MobileMovieTexture>().audio.clip.name);
			Assert.Equal(ChampSeq.WAITING_EVENT, GameManager.I.GameData.User.ChampshipJoinFlag);
			Assert.True(TimeServerContact.I.GetNowTime() >= TimeServerContact.I.GetMovieStart());
			// After the movie the garage music plays again.
			game.RunUntil(() => !garage.movieObject.IsPlaying);
			Assert.True(rSoundManager.I.CurrentBgm.IsPlaying && rSoundManager.I.CurrentBgm.Clip.name == "fv2_main");

			// At the race start the garage hands over to the online race.
			game.RunUntil(() => Application.loadedLevelName == "RaceMulti", 6000f);
			Assert.True(TimeServerContact.I.GetNowTime() >= TimeServerContact.I.GetSceneTime(eDataCenterID.FV2_CourseJump));
		}
	}

	/// <summary>Sets the movie and race a few seconds ahead, joins, enters and waits for the event movie.</summary>
	static Garage_3 ToEventMovie(Game game, Schedule schedule)
	{
		SetSchedule(schedule, 4, 6, 8);
		var garage = Join(game);
		Assert.True(pumpkin.SwfHost.Press("c2_ok_btn"));
		game.RunUntil(() => garage.movieObject.IsPlaying, 6000f);
		return garage;
	}

	[Fact]
	public void TheEventMovieMayEndAfterTheRaceHandOver()
	{
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			var garage = ToEventMovie(game, schedule);
			int before = Debug.Exceptions.Count;
			// The movie near its end when the race start passes (no frames meanwhile): the garage
			// hands over to the race, then the movie ends during the fade.
			game.Run(1.5f);
			while (TimeServerContact.I.GetNowTime() < TimeServerContact.I.GetSceneTime(eDataCenterID.FV2_CourseJump))
				System.Threading.Thread.Sleep(100);
			game.RunUntil(() => !garage.movieObject.IsPlaying);
			Assert.True(GameManager.I.isChangingScene);
			game.RunUntil(() => Application.loadedLevelName == "RaceMulti", 60f);
			Assert.Empty(Debug.Exceptions.Skip(before));
		}
	}

	[Fact]
	public void EachCarHidesItsOwnIcon()
	{
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			SetSchedule(schedule, -30, -20, 600);
			ToRace(game);
			PhotonNetwork.Instantiate("Prefabs/mirarix", new Vector3(3.5f, 0, 5), Quaternion.identity, 0);
			game.Run(1f);
			var cars = GameObject.FindGameObjectsWithTag("NetworkPlayer");
			Assert.Equal(2, cars.Length);
			foreach (var car in cars)
				Assert.False(car.transform.Find("User_icon").GetComponent<MeshRenderer>().enabled, car.name);
		}
		TimeServerContact.I.SyncrGetServerTimes();
	}

	[Fact]
	public void PausedPastTheRaceStartTheGarageJumpsOnResume()
	{
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			var garage = ToEventMovie(game, schedule);

			// Paused during the event movie: no frames run while real time passes the race start.
			// On resume the garage fetches the server time again and jumps itself, its entrant
			// count and ranking from the room and a one-day time.
			int frame = Time.frameCount;
			Host.Command("pause");
			Host.Command("wait 3");
			Assert.Equal(frame, Time.frameCount);
			Host.Command("resume");
			Assert.True(TimeServerContact.I.GetNowTime() >= TimeServerContact.I.GetSceneTime(eDataCenterID.FV2_CourseJump));
			Assert.True(GameManager.I.isChangingScene);
			Assert.Equal(86400000, GameManager.I.GameData.Temporary.ChampshipTime);
			Assert.Equal(1, GameManager.I.GameData.Temporary.JoinNum);
			Assert.Equal(1, GameManager.I.GameData.Temporary.ChampshipRanking);
		}
		TimeServerContact.I.SyncrGetServerTimes();
	}

	/// <summary>From HomeMenu straight into the online race, which then waits for its start.</summary>
	static void ToRace(Game game)
	{
		var robby = UnityEngine.Object.FindObjectOfType<RobbyManager>();
		robby.ProcessStart(RoomMode.Race);
		Assert.True(robby.ChangeStatePlayable());
		game.RunUntil(() => Application.loadedLevelName == "RaceMulti" && !GameManager.I.isChangingScene);
		game.RunUntil(() => MyCar() != null && UnityEngine.Object.FindObjectOfType<RaceCourse>() != null);
		game.Run(1f);
	}

	[Fact]
	public void ResumeInTheRaceGoesToTheJumpOnlyWhenTheServerSaysTheRaceHasStarted()
	{
		// Before the race start, the time server unreachable: back home, out of the event.
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			SetSchedule(schedule, -30, -20, 600);
			ToRace(game);
			Host.Command("pause");
			int port = Game.Server.Port;
			Game.Server.Stop();
			try { Host.Command("resume"); }
			finally { Game.Server = GameServer.Server.Start(port, Game.Server.ContentDir, Game.ServerSettings, null); }
			Assert.NotNull(TimeServerContact.I.Exception);
			Assert.Equal("", PlayerPrefs.GetString("playerName"));
			game.RunUntil(() => Application.loadedLevelName == "HomeMenu" && !GameManager.I.isChangingScene);
			Assert.False(GameManager.I.GameData.Temporary.JoinFlg);
			// The home's lobby starts out of any room, its stored name empty too.
			Assert.Equal("", PlayerPrefs.GetString("playerName"));
		}

		// The server reachable and past the race start: on to the jump.
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			SetSchedule(schedule, -30, -20, 600);
			ToRace(game);
			Assert.False(MyCar().GetComponent<RaceCar>().IsOnRace);
			Host.Command("pause");
			schedule.Set("GAMESERVER_CLOCK_OFFSET", "900");
			Host.Command("resume");
			Assert.Null(TimeServerContact.I.Exception);
			game.RunUntil(() => Application.loadedLevelName == "Course_Jump");
		}
		TimeServerContact.I.SyncrGetServerTimes();
	}

	[Fact]
	public void TheGarageOffersTheChampionshipOnlyInsideAScheduledEntryWindow()
	{
		using (var schedule = new Schedule())
		using (var game = Game.AtHome("Racer"))
		{
			Assert.True(pumpkin.SwfHost.Press("I1_ok_btn"));
			game.RunUntil(() => pumpkin.SwfHost.Dump().Contains("A_4_1/a41_mis_btn"));
			Func<bool> offered = () => pumpkin.SwfHost.Dump().Contains("A_4_1/a41_champship2_btn/next_race: NEXT RACE");
			var cases = new[] {
				new double?[] { -60, 30, 40, 50 },		// open
				new double?[] { 20, 30, 40, 50 },		// entry not open yet
				new double?[] { -60, -5, 40, 50 },		// entry closed
				new double?[] { -60, 30, 40, -1 },		// race already started
				new double?[] { null, 30, 40, 50 },		// entry not scheduled
				new double?[] { -60, 30, 40, null },	// race not scheduled
			};
			for (int i = 0; i < cases.Length; i++)
			{
				SetSchedule(schedule, cases[i][0], cases[i][1], cases[i][2], cases[i][3]);
				game.Run(1f);
				Assert.True(offered() == (i == 0), "case " + i);
			}
		}
	}
}
