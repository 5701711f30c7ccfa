// The host's part of the "HomeMenu" level: the menu manager, the three uniSWF menus, the
// platform services and the garage carousel, no art.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Levels
{
	static partial void AddHome(Dictionary<string, Action> levels)
	{
		levels.Add("HomeMenu", () => {
			Camera("Main Camera");
			// FV2's Awake finds the ECPNManager (the push token), so that comes first.
			Root("ECPNManager", typeof(ECPNManager));
			Root("Platforms", typeof(FV2), typeof(RobbyManager));
			Root("MenuManager", typeof(ButtonEventHandler), typeof(HomeMenuManager));
			var garage = Root("Garage", typeof(Garage_3));
			var home = Root("Home", typeof(SlideMonitor), typeof(Home_3));
			var setting = new GameObject("Setting");
			setting.transform.parent = new GameObject("SettingMenu").transform;
			var barcode = new GameObject("Barcode", typeof(MeshRenderer));
			barcode.renderer.enabled = false;
			barcode.transform.parent = setting.transform;
			setting.AddComponent<SetMenu_4>().icon = Resources.Load("Prefabs/icon") as GameObject;
			var carousel = new GameObject("Carousel");
			carousel.SetActive(false);
			var change = carousel.AddComponent<Change_fv2>();
			change.Garage_Obj = garage;
			change.pre_fv2 = HomeCar("fv2_pre", carousel);
			change.main_fv2 = HomeCar("fv2_main", carousel);
			change.next_fv2 = HomeCar("fv2_next", carousel);
			home.GetComponent<Home_3>().Origin_obj = change.main_fv2.gameObject;
			carousel.SetActive(true);
		});
	}

	/// <summary>A carousel car: the IlluminationManager loads its body on Change.</summary>
	static IlluminationManager HomeCar(string name, GameObject parent)
	{
		var car = new GameObject(name, typeof(MirarixDriver));
		car.transform.parent = parent.transform;
		return car.AddComponent<IlluminationManager>();
	}
}
