// The host's part of the championship race: the "RaceMulti" level (the online race driver, the
// race manager, the HUD and the cameras) and the online course it loads additively from
// OnlineCourse01.unity3d (road, walls, start, goal, the course switch, waypoints and the screen
// cameras), no art.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Levels
{
	static partial void AddChampionship(Dictionary<string, Action> levels)
	{
		levels.Add("RaceMulti", () => {
			var main = Root("Main Camera", typeof(UnityEngine.Camera), typeof(CarSmoothFollow));
			main.tag = "MainCamera";
			main.transform.position = new Vector3(0, 3, -8);
			Root("HUDCamera", typeof(UnityEngine.Camera), typeof(MovieClipOverlayCameraBehaviour));
			var hud = new GameObject("HUD");
			new GameObject("swf", typeof(RaceUISwf)).transform.parent = hud.transform;
			hud.AddComponent<RaceHUD>();
			Root("Platforms", typeof(FV2));
			var race = Root("RaceManager", typeof(TriggerManager), typeof(RaceManager), typeof(OnlineGoal), typeof(CourseManager));
			race.GetComponent<TriggerManager>().triggers = new Collider[0];
			var courses = race.GetComponent<CourseManager>();
			courses.courseSceneList = new List<UnityEngine.Object> { null };
			courses.sceneNameList = new List<string> { "OnlineCourse01" };
			var net = new GameObject("NetworkGameManager");
			net.transform.position = new Vector3(0, 0, 5);
			net.AddComponent<NetworkGameManager>().mainCamera = main;
		});
		levels.Add("OnlineCourse01", () => {
			var course = new GameObject("OnlineCourse01");
			course.SetActive(false);
			var road = ChampBox("road", course, new Vector3(0, -0.5f, 2500), new Vector3(40, 1, 5200));
			var wall = ChampBox("wall", course, new Vector3(20.5f, 1, 2500), new Vector3(1, 2, 5200));
			wall.layer = LayerMask.NameToLayer("Wall");
			var start = new GameObject("start");
			start.transform.parent = course.transform;
			start.transform.localPosition = new Vector3(0, 0, 5);
			var goal = ChampBox("goal", course, new Vector3(0, 2, 2000), new Vector3(40, 4, 1));
			goal.GetComponent<BoxCollider>().isTrigger = true;
			var rc = course.AddComponent<RaceCourse>();
			rc.road = road.transform;
			rc.wall = wall.transform;
			rc.startPoint = start.transform;
			rc.goalPoint = goal.GetComponent<BoxCollider>();
			rc.Name = "ONLINE COURSE";
			course.SetActive(true);

			// The course switch: section 1 (at 800) swaps the scenery, section 2 (at 2000, with the goal
			// trigger) is the goal line, section 3 (at 2100) stops the car.
			var sw = new GameObject("CourseSwitch");
			sw.SetActive(false);
			var cs = sw.AddComponent<CourseSwitch>();
			cs.changer = new[] {
				ChampBox("changer1", sw, new Vector3(0, 1, 800), new Vector3(40, 4, 1)).transform,
				ChampBox("changer2", sw, new Vector3(0, 1, 2000), new Vector3(40, 4, 1)).transform,
				ChampBox("changer3", sw, new Vector3(0, 1, 2100), new Vector3(40, 4, 1)).transform,
			};
			cs.deleter = new[] { Child("scenery1", sw), Child("scenery2", sw), Child("scenery3", sw) };
			cs.disperPunctuation = 1;
			cs.disper = new[] { Child("sky1", sw), Child("sky2", sw), Child("sky3", sw), Child("sky4", sw) };
			sw.SetActive(true);

			var waypoints = new GameObject("Waypoints");
			for (int i = 1; i <= 6; i++)
				Child("Waypoint_" + i, waypoints).transform.position = new Vector3(0, 0, 600 * i);

			// The venue screen's cameras, cut to as the cars pass their triggers.
			var screen = new GameObject("Screen");
			var setter = screen.AddComponent<ScreenCameraSetter>();
			setter.Cameras = new[] { ChampScreenCamera("rpcam_1", screen, 400), ChampScreenCamera("rpcam_2", screen, 1600) };
			// The start cameras st1..st4, cut by the events of their clip; the ten-second count-down
			// (Countdown321) hides at st4. Then the goal camera takes over from the last screen camera when
			// the race time is over.
			var starter = Child("rpcam_start", screen);
			starter.SetActive(false);
			starter.AddComponent<Animation>().clips = new[] { new ClipInfo { name = "rpcam_start", length = 10f, events = new[] {
				new ClipEvent { time = 4f, functionName = "rpcam2" }, new ClipEvent { time = 7f, functionName = "rpcam3" },
				new ClipEvent { time = 10f, functionName = "rpcam4" } } } };
			var st = starter.AddComponent<rpcam_starer>();
			st.rpcam_st1 = Child("rpcam_st1", starter);
			st.rpcam_st2 = Child("rpcam_st2", starter);
			st.rpcam_st3 = Child("rpcam_st3", starter);
			st.rpcam_st4 = Child("rpcam_st4", starter);
			st.CountDown321 = Child("CountDown321", starter);
			st.CountDown321.AddComponent<Countdown321>();
			st.rpcam_st2.SetActive(false);
			st.rpcam_st3.SetActive(false);
			st.rpcam_st4.SetActive(false);
			starter.SetActive(true);
			var goalCam = Child("rpcam_goal", screen).AddComponent<rpcam_goal>();
			goalCam.goal_cam = Child("rpcam_goal_cam", goalCam.gameObject);
			goalCam.goal_cam.AddComponent<Animation>().clips = new[] { new ClipInfo { name = "rpcam_goal", length = 5f } };
			goalCam.goal_cam.SetActive(false);
			goalCam.precam = setter.Cameras[1].GetComponent<rpcam_switcher>().cam;

			// The sky change at the middle of the course: the car's first pass swaps the two skies.
			var sky = ChampBox("rp_changesky", new GameObject("SkyChange"), new Vector3(0, 1, 1200), new Vector3(40, 4, 1));
			sky.GetComponent<BoxCollider>().isTrigger = true;
			var changer = sky.AddComponent<rp_changesky>();
			changer.view_on = new[] { Child("rp_sky_after", sky) };
			changer.view_off = new[] { Child("rp_sky_before", sky) };
			changer.view_on[0].SetActive(false);
		});
	}

	static GameObject ChampBox(string name, GameObject parent, Vector3 position, Vector3 size)
	{
		var go = Child(name, parent);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static GameObject ChampScreenCamera(string name, GameObject parent, float z)
	{
		var go = ChampBox(name, parent, new Vector3(0, 1, z), new Vector3(40, 4, 1));
		go.GetComponent<BoxCollider>().isTrigger = true;
		var sw = go.AddComponent<rpcam_switcher>();
		sw.cam = Child(name + "_cam", go);
		sw.cam.SetActive(false);
		sw.precam = Child(name + "_precam", go);
		return go;
	}
}
