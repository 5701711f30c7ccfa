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
			var wall = ChampBox("wall", course, new Vector3(0, -50, 0), new Vector3(1, 1, 1));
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
			cs.deleter = new[] { ChampChild("scenery1", sw), ChampChild("scenery2", sw), ChampChild("scenery3", sw) };
			cs.disperPunctuation = 1;
			cs.disper = new[] { ChampChild("sky1", sw), ChampChild("sky2", sw), ChampChild("sky3", sw), ChampChild("sky4", sw) };
			sw.SetActive(true);

			var waypoints = new GameObject("Waypoints");
			for (int i = 1; i <= 6; i++)
				ChampChild("Waypoint_" + i, waypoints).transform.position = new Vector3(0, 0, 600 * i);

			// The venue screen's cameras, cut to as the cars pass their triggers.
			var screen = new GameObject("Screen");
			var setter = screen.AddComponent<ScreenCameraSetter>();
			setter.Cameras = new[] { ChampScreenCamera("rpcam_1", screen, 400), ChampScreenCamera("rpcam_2", screen, 1600) };
		});
	}

	static GameObject ChampChild(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject ChampBox(string name, GameObject parent, Vector3 position, Vector3 size)
	{
		var go = ChampChild(name, parent);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static GameObject ChampScreenCamera(string name, GameObject parent, float z)
	{
		var go = ChampBox(name, parent, new Vector3(0, 1, z), new Vector3(40, 4, 1));
		go.GetComponent<BoxCollider>().isTrigger = true;
		var sw = go.AddComponent<rpcam_switcher>();
		sw.cam = ChampChild(name + "_cam", go);
		sw.precam = ChampChild(name + "_precam", go);
		return go;
	}
}
