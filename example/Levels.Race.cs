// The host's part of the race levels: "RaceSolo", "Tutorial" and the course levels SingleCourseNN
// of the course bundles. No art: the road, wall, goal, waypoints and items are plain boxes.
using System;
using System.Collections.Generic;
using Alvanix.rLib;
using UnityEngine;

public static partial class Levels
{
	const int RaceCourseCount = 20;
	const float RaceRoadWidth = 20f;

	static partial void AddRace(Dictionary<string, Action> levels)
	{
		levels["RaceSolo"] = () => RaceLevel(false);
		levels["Tutorial"] = () => RaceLevel(true);
		for (int n = 1; n <= RaceCourseCount; n++)
		{
			int no = n;
			levels[string.Format("SingleCourse{0:00}", no)] = () => RaceCourseRoots("Course" + no.ToString("00"), RaceCourseLength(no), no % 2);
		}
	}

	/// <summary>Course n is a straight road of this length from the start to the goal.</summary>
	static float RaceCourseLength(int n) { return 200f + 10f * n; }

	/// <summary>The race's roots: HUD, result, the race manager, the player's car with its camera; the
	/// solo race loads its course through CourseManager, the tutorial carries its own.</summary>
	static void RaceLevel(bool tutorial)
	{
		var hudCamera = Inactive("HUDCamera", typeof(UnityEngine.Camera), typeof(MovieClipOverlayCameraBehaviour));
		var hud = Inactive("HUD");
		Child("swf", hud, typeof(RaceUISwf));
		hud.AddComponent<RaceHUD>();
		var result = Inactive("Result", typeof(RaceResultSwf));

		var manager = Inactive("RaceManager", typeof(RaceManager), typeof(StandingStart), typeof(StillGoal));
		manager.GetComponent<TriggerManager>().triggers = new Collider[0];
		manager.GetComponent<StandingStart>().count = 3;

		var car = RaceCarRoot("Player", RaceCar.Type.Player);
		// The tutorial's car drives itself until the switch point hands it to the player.
		if (tutorial) car.GetComponent<MirarixDriver>().DriveType = MirarixDriver.eDriveType.Auto;
		var cam = Inactive("Main Camera", typeof(UnityEngine.Camera), typeof(rAudioSource), typeof(CarSmoothFollow), typeof(BehindCamera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 3f, -8f);
		cam.GetComponent<CarSmoothFollow>().target = car.transform;
		cam.GetComponent<BehindCamera>().Target = car.transform;

		GameObject courseManager = null;
		if (!tutorial)
		{
			courseManager = Inactive("CourseManager", typeof(CourseManager));
			var cm = courseManager.GetComponent<CourseManager>();
			cm.courseSceneList = new List<UnityEngine.Object>(new UnityEngine.Object[RaceCourseCount]);
			cm.sceneNameList = new List<string>();
			for (int n = 1; n <= RaceCourseCount; n++) cm.sceneNameList.Add(string.Format("SingleCourse{0:00}", n));
		}

		// Awake order as the scene needs it: the HUD and camera before the manager, the manager before
		// the car and course that register with it.
		foreach (var go in new[] { hudCamera, hud, result, cam, manager, car })
			go.SetActive(true);
		if (tutorial)
		{
			var course = RaceCourseRoots("Tutorial0", RaceCourseLength(1), 0);
			var sw = Child("SwitchPoint", course, typeof(BoxCollider), typeof(RollingStart));
			RaceBox(sw, new Vector3(0f, 2f, 60f), new Vector3(RaceRoadWidth, 4f, 1f));
			sw.GetComponent<BoxCollider>().isTrigger = true;
			sw.GetComponent<RollingStart>().switchPoint = sw.GetComponent<Collider>();
		}
		else courseManager.SetActive(true);
	}

	/// <summary>A car, built inactive: RaceCar, MirarixDriver (with the AI package parts), its body
	/// swapped in by IlluminationManager, the driver figure, four wheel colliders and the
	/// personal-area sphere. CPU cars are untagged, so only the player takes items.</summary>
	public static GameObject RaceCarRoot(string name, RaceCar.Type type)
	{
		var car = Inactive(name, typeof(Rigidbody), typeof(SphereCollider), typeof(rAudioSource), typeof(AIDriverController),
			typeof(AIWaypointEditor), typeof(SplinePathWaypoints), typeof(AIMotorMapping));
		car.tag = type == RaceCar.Type.Player ? "Player" : "Untagged";
		car.rigidbody.isKinematic = true;
		var wheels = new WheelCollider[4];
		var at = new[] { new Vector3(-0.8f, 0.4f, 0f), new Vector3(0.8f, 0.4f, 0f), new Vector3(0f, 0.4f, 1.2f), new Vector3(0f, 0.4f, -1.2f) };
		var names = new[] { "WheelLeft", "WheelRight", "WheelFront", "WheelBack" };
		for (int i = 0; i < 4; i++)
		{
			wheels[i] = Child(names[i], car, typeof(WheelCollider)).GetComponent<WheelCollider>();
			wheels[i].transform.localPosition = at[i];
			wheels[i].radius = 0.4f;
		}
		var driver = car.AddComponent<MirarixDriver>();
		driver.leftWheelCollider = wheels[0];
		driver.rightWheelCollider = wheels[1];
		driver.frontWheelCollider = wheels[2];
		driver.backWheelCollider = wheels[3];
		driver.maxSpeed = 30f;
		driver.maxSteerAngle = 30f;
		driver.acceleration = 20f;
		driver.breakMinSpeedRate = 0.2f;
		driver.accelMaxSpeedRate = 1.5f;
		driver.curveLean = 10f;
		driver.wallSlowSpeed = 10f;
		driver.gearSpeed = new[] { 10, 20, 30 };
		driver.DriveType = MirarixDriver.eDriveType.Manual;
		driver._useMotorSound = true;
		// The driver figure: its clips follow the handle and accelerator (MirarixAnimator).
		var anim = Child("char_anim", car, typeof(Animation)).GetComponent<Animation>();
		anim.clips = Array.ConvertAll(new[] { "Accel", "Accel_back", "Brake", "Brake_back", "Left", "Left_back", "Right", "Right_back" },
			n => new ClipInfo { name = n, length = 0.5f });
		car.AddComponent<MirarixAnimator>();
		car.AddComponent<IlluminationManager>();
		car.AddComponent<MirarixCourseOutRecovery>().recoverTime = 1f;
		car.AddComponent<RaceCar>().type = type;
		return car;
	}

	/// <summary>A course level: RaceCourse (road, wall on the right, start, goal at the end of the road),
	/// the waypoints spaced evenly up to the goal and the item patterns. Its name ends in the course number.</summary>
	static GameObject RaceCourseRoots(string name, float length, int pattern)
	{
		var course = Inactive(name, typeof(RaceCourse));
		var rc = course.GetComponent<RaceCourse>();
		var road = Child("Road", course, typeof(BoxCollider));
		RaceBox(road, new Vector3(0f, -0.5f, length / 2f), new Vector3(RaceRoadWidth, 1f, length + 40f));
		var wall = Child("Wall", course, typeof(BoxCollider));
		wall.layer = LayerMask.NameToLayer("Wall");
		RaceBox(wall, new Vector3(RaceRoadWidth / 2f + 0.5f, 1f, length / 2f), new Vector3(1f, 2f, length + 40f));
		var start = Child("Start", course);
		var goal = Child("Goal", course, typeof(BoxCollider));
		RaceBox(goal, new Vector3(0f, 2f, length), new Vector3(RaceRoadWidth, 4f, 1f));
		goal.GetComponent<BoxCollider>().isTrigger = true;
		rc.road = road.transform;
		rc.wall = wall.transform;
		rc.startPoint = start.transform;
		rc.goalPoint = goal.GetComponent<Collider>();

		var waypoints = Inactive("Waypoints");
		int count = (int)(length / 50f);
		for (int i = 1; i <= count; i++)
		{
			var wp = Child("Waypoint_" + i, waypoints, typeof(MeshRenderer), typeof(BoxCollider), typeof(AIWaypoint));
			wp.GetComponent<AIWaypoint>().useTrigger = true;
			RaceBox(wp, Vector3.zero, new Vector3(RaceRoadWidth, 4f, 1f));
			wp.transform.localPosition = new Vector3(0f, 2f, i * length / (count + 1));
		}

		var items = Inactive("ItemManager", typeof(ItemManager));
		items.GetComponent<ItemManager>().pattern = pattern;
		for (int p = 0; p < 2; p++)
		{
			var folder = Child("Pattern" + p, items).transform;
			float z = 30f + 10f * p;
			RaceItem<ItemCoin>(folder, "GEM", z, 0f, "itemget_gem").addTime = 1f;
			RaceItem<ItemCoin>(folder, "GEM", z + 5f, 0f, "itemget_gem").addTime = 1f;
			var dbl = RaceItem<ItemDouble>(folder, "DOUBLE", z + 25f, 0f, "itemget_double");
			dbl.scale = 2f;
			dbl.time = 5f;
			RaceItem<ItemCoin>(folder, "GEM", z + 35f, 0f, "itemget_gem").addTime = 1f;
			var magnet = RaceItem<ItemMagnet>(folder, "MAGNET", z + 55f, 0f, "itemget_magnet");
			magnet.range = 6f;
			magnet.speed = 20f;
			magnet.time = 3f;
			RaceItem<ItemCoin>(folder, "GEM", z + 75f, -4f, "itemget_gem").addTime = 1f;
			RaceItem<ItemCoin>(folder, "GEM", z + 75f, 4f, "itemget_gem").addTime = 1f;
			RaceItem<ItemBomb>(folder, "BOMB", z + 100f, 0f, "itemget_bomb").range = 15f;
			RaceItem<ItemCoin>(folder, "GEM", z + 110f, -7f, "itemget_gem").addTime = 1f;
			RaceItem<ItemCoin>(folder, "GEM", z + 110f, 7f, "itemget_gem").addTime = 1f;
			RaceItem<ItemCoin>(folder, "GEM", z + 110f, -9f, "itemget_gem").addTime = 1f;
		}

		course.SetActive(true);
		waypoints.SetActive(true);
		items.SetActive(true);
		return course;
	}

	/// <summary>An item: the script with a kinematic Rigidbody and a renderer on the object, its trigger on the child
	/// "Collider" tagged "Item" (the magnet gathers such children).</summary>
	static T RaceItem<T>(Transform folder, string name, float z, float x, string se) where T : MirarixItem
	{
		var go = new GameObject(name);
		go.transform.SetParent(folder, false);
		go.transform.localPosition = new Vector3(x, 1f, z);
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<MeshRenderer>();
		var col = Child("Collider", go, typeof(SphereCollider));
		col.tag = "Item";
		col.GetComponent<SphereCollider>().isTrigger = true;
		// A gem spins and its glow faces the camera (both only while seen).
		if (name == "GEM")
		{
			go.AddComponent<Gem_Roll>().gem_rot = new Vector3(0f, 90f, 0f);
			Child("glow", go, typeof(MeshRenderer), typeof(Gem_glow_billboard));
		}
		var item = go.AddComponent<T>();
		item.tag = "Item";
		item.point = 100f;
		item.effect = item.effect2 = Resources.Load("Prefabs/Race/ItemEffect");
		item.getSE = new SoundID { type = SoundID.Type.SE, fileName = se };
		return item;
	}

	static void RaceBox(GameObject go, Vector3 center, Vector3 size)
	{
		go.transform.localPosition = center;
		go.GetComponent<BoxCollider>().size = size;
	}
}
