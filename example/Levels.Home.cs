// The host's part of the "HomeMenu" level: the menu manager, the three uniSWF menus (each on a
// child of its own root, which its Visible setter turns on and off), the platform services, the
// garage carousel and the new-car dialog's car, no art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Levels
{
	static partial void AddHome(Dictionary<string, Action> levels)
	{
		levels.Add("HomeMenu", () => {
			Camera("Main Camera");
			Root("ECPNManager", typeof(ECPNManager));	// FV2 finds it in Awake
			Root("Platforms", typeof(FV2), typeof(RobbyManager));
			var menuManager = Root("MenuManager", typeof(ButtonEventHandler));

			// HomeMenuManager.Start hides every menu through setters that need the menu's own
			// Start to have run, and Start follows the order scripts were added (as a script-order
			// setting would have it). So the menus' scripts come first, on inactive roots, and the
			// roots are activated (Awake: the menus register) once HomeMenuManager is there.
			var garageMenu = Inactive("GarageMenu");
			var garage = Child("Garage", garageMenu, typeof(Garage_3));
			var movie = Child("EventMovie", garageMenu, typeof(MoviePlayer)).GetComponent<MoviePlayer>();
			movie.MovieFile = "fv2_video2.ogv";
			// The event movie and its mp3 come with the download (the temporary files).
			movie.AudioFile = "fv2_video2";
			movie.SourceType = MobileMovieTexture.FileSourceType.Temporary;
			movie.PixelPerfect = true;
			garage.GetComponent<Garage_3>().movieObject = movie;
			var carousel = Child("Carousel", garageMenu, typeof(Animation));
			// The entry clip ends in Garage_roll's Anim_start: from then the three cars turn on the spot.
			carousel.GetComponent<Animation>().clips = new[] { new ClipInfo { name = "fv2_garage_in", length = 3f,
				events = new[] { new ClipEvent { time = 3f, functionName = "Anim_start" } } } };
			var change = carousel.AddComponent<Change_fv2>();
			change.Garage_Obj = garage;
			change.pre_fv2 = HomeCar("fv2_pre", carousel, true);
			change.main_fv2 = HomeCar("fv2_main", carousel, true);
			change.next_fv2 = HomeCar("fv2_next", carousel, true);
			var roll = carousel.AddComponent<Garage_roll>();
			roll.FV2 = new[] { change.pre_fv2.gameObject, change.main_fv2.gameObject, change.next_fv2.gameObject };
			roll.roll_speed = 20f;

			var homeMenu = Inactive("HomeMenu");
			var home = Child("Home", homeMenu, typeof(SlideMonitor), typeof(Home_3));
			// The mission list scrolls with the finger: moving up shows the later missions.
			home.GetComponent<SlideMonitor>().Reverse = true;
			home.GetComponent<Home_3>().Origin_obj = HomeCar("fv2_dialog", homeMenu, false).gameObject;

			var setting = new GameObject("Setting");
			setting.transform.parent = Inactive("SettingMenu").transform;
			var barcode = new GameObject("Barcode", typeof(MeshRenderer));
			barcode.renderer.enabled = false;
			barcode.transform.parent = setting.transform;
			setting.AddComponent<SetMenu_4>().icon = Resources.Load("Prefabs/icon") as GameObject;

			menuManager.AddComponent<HomeMenuManager>();
			garageMenu.SetActive(true);
			homeMenu.SetActive(true);
			setting.transform.parent.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// A car showing garage bodies: its IlluminationManager loads the body on Change. A carousel
	/// car also has a driver (whose figures Change sets from the Database), a starting body with
	/// the wheels the driver follows, and the carousel's move clips.
	/// </summary>
	static IlluminationManager HomeCar(string name, GameObject parent, bool carousel)
	{
		var car = new GameObject(name);
		car.transform.parent = parent.transform;
		if (carousel)
		{
			var body = new GameObject("body");
			body.transform.parent = car.transform;
			var wheelL = new GameObject("tire_L").transform;
			var wheelR = new GameObject("tire_R").transform;
			wheelL.parent = wheelR.parent = body.transform;
			car.AddComponent<SphereCollider>();
			var driver = car.AddComponent<MirarixDriver>();
			driver.leftWheel = wheelL;
			driver.rightWheel = wheelR;
			car.AddComponent<Animation>().clips = new[] {
				new ClipInfo { name = "fv2_move 01" }, new ClipInfo { name = "fv2_move 12" }, new ClipInfo { name = "fv2_move 23" } };
		}
		var manager = car.AddComponent<IlluminationManager>();
		typeof(IlluminationManager).GetField("_type", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, IlluminationManager.Type.Garage);
		return manager;
	}
}
