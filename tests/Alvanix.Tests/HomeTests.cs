using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests
{
	/// <summary>
	/// Boots with no name, registers "Rider" at NameSet and runs until HomeMenu is in, which opens
	/// on Home's new-car dialog for car 0 (granted at Loading).
	/// </summary>
	static Game ToHome()
	{
		var game = Game.AtNameSet();
		game.Register("Rider");
		game.RunUntil(() => Application.loadedLevelName == "HomeMenu" && !GameManager.I.isChangingScene && Shows("I_1/I1_ok_btn"));
		// The stand-in server's event takes entries now; its join alert (once a run) counts as seen.
		GameManager.I.GameData.User.AlertDialogFlag = true;
		return game;
	}

	/// <summary>From the first dialog, with the given cars also held (seen already), on to the garage once its carousel is ready.</summary>
	static Game ToGarage(params int[] cars)
	{
		var game = ToHome();
		foreach (var car in cars) { GameManager.I.GameData.User.GetCar(car); GameManager.I.GameData.User.CheckNewCar(car); }
		Press(game, "I1_ok_btn");
		game.RunUntil(() => Shows("A_4_1/a41_ab_btn") && Garage.illumi_max >= 0 && Object.FindObjectOfType<Change_fv2>().main_fv2.IsReady, 10f);
		game.Run(3.5f);
		return game;
	}

	static Garage_3 Garage { get { return Object.FindObjectOfType<Garage_3>(); } }

	static void Press(Game game, string button, float seconds = 1.5f)
	{
		Assert.True(pumpkin.SwfHost.Press(button), button + " not shown");
		game.Run(seconds);
	}

	static string[] Screen() { return pumpkin.SwfHost.Dump().Split('\n'); }
	static bool Shows(string line) { return Screen().Any(s => s == line || s.StartsWith(line + " (")); }
	static string Text(string path) { var l = Screen().FirstOrDefault(s => s.StartsWith(path + ": ")); return l == null ? null : l.Substring(path.Length + 2); }

	static pumpkin.display.MovieClip Shown(string symbol)
	{
		Assert.True(Shows(symbol), symbol + " not shown");
		return MovieClipOverlayCameraBehaviour.instance.stage.getChildByName<pumpkin.display.MovieClip>(symbol);
	}

	[Fact]
	public void MenusSwitchWithAFadeAndASave()
	{
		using (var game = ToHome())
		{
			// GoHomeMenu at start: a new car sends the player to Home's new-car dialog.
			Assert.False(Shows("A_4_1/a41_ab_btn"));
			var user = GameManager.I.GameData.User;
			user.TotalScore = 1234;
			// Closing it goes home again: no new car now, so the garage. The old menu stays while
			// the screen fades out, and buttons wait for the fade.
			var buttons = Object.FindObjectOfType<ButtonEventHandler>();
			Press(game, "I1_ok_btn", 0f);
			game.RunUntil(() => !buttons.Enable, 5f);
			Assert.True(GameManager.I.Fade.IsBusy);
			Assert.True(Shows("I_1/I1_ok_btn"));
			game.RunUntil(() => Shows("A_4_1/a41_ab_btn"), 10f);
			Assert.True(buttons.Enable);
			Assert.False(Shows("I_1"));
			user.TotalScore = 0;
			Assert.True(GameManager.I.LoadGameSaveData(0));
			Assert.Equal(1234, GameManager.I.GameData.User.TotalScore);

			var menus = Object.FindObjectOfType<HomeMenuManager>();
			Assert.False(menus.ChangeMenu("Garages"));
			// A pending target always lands on Home.
			GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.MISSION_LIST;
			Assert.True(menus.GoHomeMenu());
			game.Run(1.5f);
			Assert.True(Shows("M_1/m1_cancel_btn"));
			Assert.False(Shows("A_4_1"));
			Assert.Equal(HomeSeq.NONE, GameManager.I.GameData.Temporary.HomeJumpSeq);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void AReturningPlayerStartsInTheGarage()
	{
		using (var game = ToGarage())
		{
			Host.Boot(game.Data, "Loading");
			game.RunUntil(() => Application.loadedLevelName == "HomeMenu", 60f);
			// A token to send (the player has just allowed notifications): the garage sends it when shown.
			var user = GameManager.I.GameData.User;
			user.NotificationState |= Mirarix.UserData.eNotificationState.Change;
			game.RunUntil(() => Shows("A_4_1/a41_ab_btn"), 10f);
			game.RunUntil(() => (user.NotificationState & Mirarix.UserData.eNotificationState.Change) == 0, 10f);
			Assert.False(Shows("I_1"));
			Assert.Equal("ILLUMINATION  1 / 1", Text("A_4_1/a41_illumi_dtext"));
			Assert.NotNull(Object.FindObjectOfType<Change_fv2>().main_fv2.Body);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void ArrowsTurnTheCarouselAndTheChoiceIsSent()
	{
		using (var game = ToGarage(1, 2))
		{
			var db = GameManager.I.Database;
			Assert.Equal("ILLUMINATION  1 / 3", Text("A_4_1/a41_illumi_dtext"));
			Assert.Equal(db.Car[0].Name, Text("A_4_1/a41_illumi_name_dtext"));

			// A second press while the cars still move is dropped.
			Press(game, "a41_r_btn", 0.3f);
			Press(game, "a41_r_btn");
			Assert.Equal("ILLUMINATION  2 / 3", Text("A_4_1/a41_illumi_dtext"));
			Assert.Equal(db.Car[1].Name, Text("A_4_1/a41_illumi_name_dtext"));
			Assert.Equal(1, GameManager.I.GameData.Temporary.UseIllumination);
			// Graph: left-top is Range by Speed, right-bottom Steering by Dirt.
			Assert.Equal(db.Car[1].Range / 10f, Garage.graphParts[0].scaleX);
			Assert.Equal(db.Car[1].Speed / 10f, Garage.graphParts[0].scaleY);
			Assert.Equal(db.Car[1].Dirt / 10f, Garage.graphParts[2].scaleY);

			// The car turned to the far side now carries car 3's body and figures.
			var change = Object.FindObjectOfType<Change_fv2>();
			game.RunUntil(() => change.pre_fv2.IsReady);
			var far = change.pre_fv2;
			var car = db.Car[2];
			var driver = far.GetComponent<MirarixDriver>();
			Assert.Equal(3, far.ID);
			Assert.Equal("body", far.Body.name);
			Assert.Single(far.GetComponentsInChildren<Transform>(true), t => t.name == "body");
			Assert.Equal(db.SpeedTable[car.Speed - 1] * 1000f / 3600f, driver.maxSpeed, 3);
			Assert.Equal(db.SteergingTable[car.Steering - 1], driver.maxSteerAngle);
			Assert.Equal((100 - db.DirtTable[car.Dirt - 1]) * driver.maxSpeed / 100f, driver.DirtSpeed, 3);
			Assert.Equal(db.RangeTable[car.Range - 1], driver.PersonalAreaRadius);
			Assert.Same(far.Body.transform, driver.leftWheel.parent);

			game.Run(0.5f);
			var profile = game.Post(UniShare.OpenPlatformBase.USER_PROFILE_GET + "?uuid=" + GameManager.I.GameData.User.GUID + "&id=" + GameManager.I.GameData.User.UserID, "uuid=" + GameManager.I.GameData.User.GUID);
			Assert.Equal(2, System.Convert.ToInt32(profile["illumination"]));

			// Back, and back again past the first car wraps to the last.
			Press(game, "a41_l_btn");
			Press(game, "a41_l_btn");
			Assert.Equal("ILLUMINATION  3 / 3", Text("A_4_1/a41_illumi_dtext"));
			Assert.Equal(2, GameManager.I.GameData.Temporary.UseIllumination);
			// The shown body's glow scrolls (FV2Illumination_Garage) and the turntable turns the cars (Garage_roll).
			game.Run(3f);
			Assert.NotEqual(0f, change.main_fv2.Body.transform.Find("Illum_Body_A").renderer.material.mainTextureOffset.x);
			Assert.NotEqual(Quaternion.identity, change.main_fv2.transform.rotation);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void AboutPagesGrantCarTwoAndSkipTheOnlinePagesOffline()
	{
		using (var game = ToGarage())
		{
			Press(game, "a41_ab_btn");
			var about = Shown("U_1");
			Assert.Equal(1, about.currentFrame);
			Assert.True(GameManager.I.GameData.User.IsAvailableCar(2));
			Assert.True(GameManager.I.GameData.User.ExistNewCar());

			Press(game, "u1_l_btn");
			Assert.Equal(16, about.currentFrame);
			GameManager.I.GameData.System.UseOnline = true;
			for (int i = 0; i < 4; i++) Press(game, "u1_l_btn", 0.5f);
			Assert.Equal(12, about.currentFrame);
			Press(game, "u1_r_btn", 0.5f);
			Assert.Equal(13, about.currentFrame);
			GameManager.I.GameData.System.UseOnline = false;
			Press(game, "u1_l_btn", 0.5f);
			Assert.Equal(12, about.currentFrame);
			Press(game, "u1_r_btn", 0.5f);
			Assert.Equal(15, about.currentFrame);
			Press(game, "u1_l_btn", 0.5f);
			Assert.Equal(12, about.currentFrame);

			Press(game, "u1_web_btn", 0.5f);
			Assert.Equal("http://site.example/btn/01.html", Application.OpenedURLs.Last());

			// Leaving goes home, where the new car's dialog comes first.
			Press(game, "u1_cancel_btn", 2f);
			Assert.Equal(GameManager.I.Database.Car[2].Name, Text("I_1/i1_illumi_dtext"));
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void NewCarDialogShowsTheCarAndUnlocksIt()
	{
		using (var game = ToHome())
		{
			var user = GameManager.I.GameData.User;
			Assert.Equal(GameManager.I.Database.Car[0].Name, Text("I_1/i1_illumi_dtext"));
			Assert.True(user.IsAvailableCar(0));
			Assert.False(user.ExistNewCar());
			var dialogCar = Object.FindObjectOfType<Home_3>().Origin_obj.GetComponent<IlluminationManager>();
			game.RunUntil(() => dialogCar.IsReady && dialogCar.Body != null);
			Assert.Equal(1, dialogCar.ID);
			// The stat graph's right-top quadrant is Steering by Speed.
			var rightTop = Object.FindObjectOfType<Home_3>().graphParts[1];
			Assert.Equal(GameManager.I.Database.Car[0].Steering / 10f, rightTop.scaleX);
			Assert.Equal(GameManager.I.Database.Car[0].Speed / 10f, rightTop.scaleY);
			var onServer = game.Post(UniShare.OpenPlatformBase.GET_ILLUMINATIONS, "uuid=" + GameManager.I.GameData.User.GUID)["illuminations"] as int[];
			Assert.NotEqual(0, onServer[0]);

			// With the mission button asked for, the mission version of the dialog names the car.
			user.GetCar(4);
			GameManager.I.GameData.Temporary.DrawMissionButton = true;
			Press(game, "I1_ok_btn", 3f);
			Assert.Equal(GameManager.I.Database.Car[4].Name, Text("M_2/m2_illumi_name_dtext"));
			Assert.Equal(5, dialogCar.ID);
			// Leaving the dialog for the mission list removes the dialog's car.
			Press(game, "m2_mis_btn");
			Assert.Null(dialogCar.Body);
			Assert.True(Shows("M_1/m1_cancel_btn"));
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void MissionListMarksHeldCarsAndScrollsByDrag()
	{
		using (var game = ToGarage(3))
		{
			Press(game, "a41_mis_btn");
			Assert.True(Shows("M_1/m1_clear_list/m1_clear_check_1"));
			Assert.True(Shows("M_1/m1_clear_list/m1_clear_check_4"));
			Assert.False(Shows("M_1/m1_no_clear_list/m1_no_clear_bg_4"));
			Assert.True(Shows("M_1/m1_no_clear_list/m1_no_clear_bg_2"));
			Assert.False(Shows("M_1/m1_clear_list/m1_clear_check_2"));
			Assert.False(GameManager.I.GameData.User.ExistUsedCar());

			var list = Shown("M_1").getChildByName<pumpkin.display.MovieClip>("m1_clear_list");
			float rate = Alvanix.rLib.rGraphics.I.GetScreenFitRate().height;
			// A finger moving up moves the list up; dragged far, it stops where its last row shows
			// 10 px above the screen's bottom.
			Drag(game, 0f, 60f * rate);
			Assert.Equal(-60f, list.y, 3);
			Drag(game, 0f, 3000f * rate);
			game.Run(3f);
			Assert.Equal(Alvanix.rLib.rGraphics.I.TargetScreenSize.y - 10f, list.y + list.height, 3);
			// Dragged past the top edge, it springs back to it once let go.
			Drag(game, 0f, -3000f * rate);
			Assert.True(list.y > 0f);
			game.Run(3f);
			Assert.Equal(0f, list.y, 3);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void ShowListsTheScrolledMissionListTheMusicAndTheJumpDemosButtons()
	{
		using (var game = ToGarage())
		{
			Press(game, "a41_mis_btn");
			Drag(game, 0f, 60f * Alvanix.rLib.rGraphics.I.GetScreenFitRate().height);
			var shown = ShowCommand();
			Assert.Contains("\nM_1/m1_clear_list (at 0, -60)\n", shown);
			Assert.Contains("\nsound: fv2_main BGM looped\n", shown);
			Host.Command("level JumpMode");
			game.Run(1f);
			Assert.Contains("\ngui: [Restart]\n", ShowCommand());
		}
	}

	static string ShowCommand()
	{
		var log = new System.IO.StringWriter();
		var console = System.Console.Out;
		System.Console.SetOut(log);
		try { Host.Command("show"); }
		finally { System.Console.SetOut(console); }
		return log.ToString();
	}

	static void Drag(Game game, float dx, float dy)
	{
		Host.Command(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag 500 300 {0} {1}", dx, dy));
	}

	[Fact]
	public void TutorialLeadsToCourseSelectWhichStartsTheRace()
	{
		using (var game = ToGarage(1))
		{
			var user = GameManager.I.GameData.User;
			user.GetCourse(3);
			Press(game, "a41_stage_btn");
			Assert.True(Shows("T_1/t1_r_btn"));
			Press(game, "t1_r_btn");
			Press(game, "t1_r_btn");
			Press(game, "t1_r_btn");
			Assert.True(Shows("T_4/t2_r_btn"));
			Press(game, "t2_r_btn");
			Assert.Equal(1, user.TutorialFlag);
			Assert.Equal(-1, user.NewCourse);

			// Course select opens on the newest course (the third) and wraps both ways.
			var db = GameManager.I.Database;
			Assert.Equal(db.Course[2].Name, Text("OF_1/of1_stage_dtext"));
			Press(game, "of1_r_btn");
			Assert.Equal(db.Course[0].Name, Text("OF_1/of1_stage_dtext"));
			Press(game, "of1_l_btn");
			Press(game, "of1_l_btn");
			Assert.Equal(db.Course[1].Name, Text("OF_1/of1_stage_dtext"));
			int t = db.Course[1].TargetTime;
			Assert.Equal("TARGET TIME / " + t / 60 + ":" + (t % 60).ToString("00"), Text("OF_1/of1_time_dtext"));
			Assert.Equal("TOTAL SCORE / " + user.TotalScore, Text("OF_1/of1_score_dtext"));
			Assert.True(Shows("course2"));

			GameManager.I.GameData.Temporary.UseIllumination = 1;
			Press(game, "of1_start_btn");
			game.RunUntil(() => GameManager.I.SceneManager.CurrentSceneNo == (int)eScene.RaceSolo);
			var data = (SingleRaceSceneData)GameManager.I.SceneManager.CurrentSceneLoadData;
			Assert.Equal(1, data.courseNo);
			Assert.Equal(1, data.carID);
			Assert.Equal(1, GameManager.I.GameData.Temporary.CurrentCourse);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void CourseSelectWithOneCourseHidesTheArrowsAndTutorialLeftOrAJoinGoesHome()
	{
		using (var game = ToGarage())
		{
			GameManager.I.GameData.User.TutorialFlag = 1;
			Press(game, "a41_stage_btn");
			Assert.Equal(GameManager.I.Database.Course[0].Name, Text("OF_1/of1_stage_dtext"));
			Assert.False(Shows("OF_1/of1_l_btn"));
			Assert.False(Shows("OF_1/of1_r_btn"));
			// Back from a finished tutorial's course select goes home.
			Press(game, "of1_cancel_btn");
			game.RunUntil(() => Shows("A_4_1/a41_ab_btn"), 10f);

			GameManager.I.GameData.User.TutorialFlag = 0;
			Press(game, "a41_stage_btn");
			Assert.True(Shows("T_1/t1_l_btn"));
			Press(game, "t1_l_btn");
			game.RunUntil(() => Shows("A_4_1/a41_ab_btn"), 10f);
			Assert.Equal(0, GameManager.I.GameData.User.TutorialFlag);

			// The event's join alert over course select: joining goes home, not back to it.
			GameManager.I.GameData.User.TutorialFlag = 1;
			Press(game, "a41_stage_btn");
			GameManager.I.GameData.User.AlertDialogFlag = false;
			game.RunUntil(() => Shows("D_1/d1_join_btn"), 10f);
			Press(game, "d1_join_btn");
			game.RunUntil(() => Shows("A_4_1/a41_ab_btn"), 10f);
			Assert.False(Shows("OF_1/of1_stage_dtext"));
			Assert.True(GameManager.I.GameData.Temporary.JoinFlg);
			Assert.Empty(Debug.Exceptions);
		}
	}

	[Fact]
	public void AButtonWithANewSoundAddedWhileTheSoundsLoadIsTakenLater()
	{
		using (var game = ToHome())
		{
			var handler = new GameObject("buttons", typeof(ButtonEventHandler)).GetComponent<ButtonEventHandler>();
			handler.AddButtonEventListener(new pumpkin.display.MovieClip("SwfData/home_ui.swf:b1"), e => { }, "Click");
			Engine.Step();
			int before = Debug.Exceptions.Count;
			handler.AddButtonEventListener(new pumpkin.display.MovieClip("SwfData/home_ui.swf:b2"), e => { }, "cancel");
			game.Run(2f);
			Assert.Empty(Debug.Exceptions.Skip(before));
		}
	}

	[Fact]
	public void GarageChecksTheVersionOnEachShowAndOpensTheWebPage()
	{
		using (var game = ToGarage())
		{
			Assert.True(GameManager.I.GameData.System.UseOnline);
			Assert.Equal(1, GameManager.I.GameData.System.Fv2Car);
			// The next race's countdown runs on the time server's clock and schedule.
			var left = System.TimeSpan.Parse(Text("A_4_1/a41_champship2_btn/next_race").Substring("NEXT RACE ".Length));
			var movieStart = Game.Server.StartTime.AddSeconds(300) - System.DateTime.UtcNow;
			Assert.InRange((movieStart - left).TotalSeconds, -1.5, 1.5);
			Press(game, "a41_web_btn", 0.5f);
			Assert.Equal("http://app-site.example/btn/01.html", Application.OpenedURLs.Last());

			Game.ServerSettings["GAMESERVER_FV2_CAR"] = "3";
			Game.ServerSettings["GAMESERVER_ONLINE"] = "no";
			try
			{
				Press(game, "a41_mis_btn");
				Press(game, "m1_cancel_btn");
				game.RunUntil(() => Shows("A_4_1/a41_ab_btn"), 10f);
				Assert.Equal(3, GameManager.I.GameData.System.Fv2Car);
				Assert.False(GameManager.I.GameData.System.UseOnline);

				// A newer version on the server replaces the garage with the update notice,
				// whose button opens the store and quits.
				Game.ServerSettings["GAMESERVER_VERSION"] = "1.06";
				Press(game, "a41_mis_btn");
				Press(game, "m1_cancel_btn");
				game.RunUntil(() => Shows("UPDATE_1/e1_ok_btn"), 10f);
				Assert.False(Shows("A_4_1/a41_ab_btn"));
				Press(game, "e1_ok_btn");
				Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.OpenedURLs.Last());
				Assert.True(Application.QuitRequested);
			}
			finally
			{
				Game.ServerSettings.Remove("GAMESERVER_FV2_CAR");
				Game.ServerSettings.Remove("GAMESERVER_ONLINE");
				Game.ServerSettings.Remove("GAMESERVER_VERSION");
			}
		}
	}
}
