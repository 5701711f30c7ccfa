// The host's part of the championship's end: "Course_Jump" (posts the record and waits for the
// jump), "JumpMode" (the level of JumpScene.unity3d: loaded additively by Couse_Jump it holds the
// jump cut-scene "Course_Jump" and its timeline; opened as the level itself it holds the offline
// jump demo) and "Ranking" (the top 100, the top player's badge and the reward cars). No art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Levels
{
	/// <summary>Events of the cut-scene's "jump_animation" clip (seconds). Scene_1, Skip1, Skip2 and
	/// Noise_On jump the clip ahead to 2.5, 14.5, 18.5 and 25 s; Stop_10sec_2sec holds it for the shake.</summary>
	static readonly KeyValuePair<float, string>[] s_jumpTimeline = {
		new KeyValuePair<float, string>(0.5f, "Scene_1"),
		new KeyValuePair<float, string>(3f, "Door"),
		new KeyValuePair<float, string>(4f, "Scene_2"),
		new KeyValuePair<float, string>(6f, "Brake_Animation"),
		new KeyValuePair<float, string>(8f, "Idle_Change"),
		new KeyValuePair<float, string>(10f, "Skip1"),
		new KeyValuePair<float, string>(15f, "Cut3Cam3"),
		new KeyValuePair<float, string>(17f, "Skip2"),
		new KeyValuePair<float, string>(19f, "Seat"),
		new KeyValuePair<float, string>(22f, "Noise_On"),
		new KeyValuePair<float, string>(26f, "Scene_3"),
		new KeyValuePair<float, string>(28f, "Pictgram"),
		new KeyValuePair<float, string>(30f, "Pictgram_arrow_many"),
		new KeyValuePair<float, string>(34f, "Pictgram_arrow_single"),
		new KeyValuePair<float, string>(38f, "Pictgram_Off"),
		new KeyValuePair<float, string>(40f, "Stop_FV2"),
		new KeyValuePair<float, string>(41f, "Stop_10sec_2sec"),
		new KeyValuePair<float, string>(43f, "Scene_4_Jump"),
		new KeyValuePair<float, string>(44f, "SlowMotion"),
		new KeyValuePair<float, string>(44.3f, "Whiteout_Anim"),
	};

	/// <summary>Cut-scene objects shown from the start; the others wait for their cue.</summary>
	static readonly string[] s_jumpShown = { "Cut1_Level_1", "Cut1_Cam_1", "FV2_LED_p01", "CAM_L1", "Char_Anim", "Jump_Char_Anim", "CountDown", "Caution", "Noise_1", "Noise_2", "Noise_dot_1", "Noise_dot_2", "Noise_base_1", "Noise_base_2" };

	static partial void AddJump(Dictionary<string, Action> levels)
	{
		levels.Add("Course_Jump", () => {
			ServerScreen();
			Root("Couse_Jump", typeof(Couse_Jump));
		});
		levels.Add("JumpMode", () => {
			if (Application.loadedLevelName == "JumpMode") JumpDemo();
			else JumpCutScene();
		});
		levels.Add("Ranking", () => {
			ServerScreen();
			Root("Camera", typeof(UnityEngine.Camera));
			var movie = Root("MoviePlayer", typeof(MoviePlayer)).GetComponent<MoviePlayer>();
			movie.MovieFile = "fv2_video2.ogv";
			movie.AudioFile = "";
			movie.SourceType = MobileMovieTexture.FileSourceType.Temporary;
			movie.PixelPerfect = true;
			movie.AutoPlay = true;
			var rank = Root("ScreenRank", typeof(ScreenRank)).GetComponent<ScreenRank>();
			rank.movieObject = movie;
			rank.icon = new GameObject("icon", typeof(MeshRenderer));
			rank.icon.transform.parent = rank.transform;
			rank.waitSeconds = 5;
			// The top player's badge: TopUser puts rank 1's name and icon on the TextMesh and the "User_icon" it finds.
			Root("TopUser", typeof(TextMesh), typeof(TopUser));
			Root("User_icon", typeof(MeshRenderer));
		});
	}

	/// <summary>The roots of a screen that talks to the web service: the overlay camera, FV2 ("Platforms") and ECPNManager.</summary>
	static void ServerScreen()
	{
		Camera("Main Camera");
		Root("Platforms", typeof(FV2));
		Root("ECPNManager", typeof(ECPNManager));
	}

	/// <summary>The cut-scene of Course_Jump: Jump_scene, its timeline, and the gauge that follows the shake counter.</summary>
	static void JumpCutScene()
	{
		var scene = JumpCutScene("Course_Jump", typeof(Jump_scene), "jump_animation", typeof(tamaru)).GetComponent<Jump_scene>();
		scene.Shake_Count_Down.transform.Find("tamaru").GetComponent<tamaru>().myShaker = scene.shake;
	}

	/// <summary>A jump cut-scene root with its scene script: every object the script names (as a child), the
	/// timeline clip on the root, the shake counter, and the gauge (of the given type) under Shake_Count_Down.</summary>
	static GameObject JumpCutScene(string name, Type script, string timeline, Type gaugeType)
	{
		var root = Root(name, typeof(Animation), script);
		var scene = root.GetComponent(script);
		foreach (var f in script.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.FieldType != typeof(GameObject) || f.Name == "MainAnim") continue;
			var go = new GameObject(f.Name, typeof(Animation));
			go.transform.parent = root.transform;
			go.SetActive(Array.IndexOf(s_jumpShown, f.Name) >= 0);
			f.SetValue(scene, go);
		}
		script.GetField("MainAnim").SetValue(scene, root);
		var clip = new ClipInfo { name = timeline, length = 46f, events = new ClipEvent[s_jumpTimeline.Length] };
		for (int i = 0; i < s_jumpTimeline.Length; i++) clip.events[i] = new ClipEvent { time = s_jumpTimeline[i].Key, functionName = s_jumpTimeline[i].Value };
		root.GetComponent<Animation>().clips = new[] { clip };
		var shake = new GameObject("ShakeManager");
		shake.transform.parent = root.transform;
		script.GetField("shake").SetValue(scene, shake.AddComponent<ShakeManager>());
		Func<string, GameObject> cut = n => root.transform.Find(n).gameObject;
		var gauge = new GameObject("tamaru", typeof(MeshRenderer));
		gauge.transform.parent = cut("Shake_Count_Down").transform;
		gaugeType.GetField("root").SetValue(gauge.AddComponent(gaugeType), root);

		// The cut-scene car FV2_LED_p01: its glows scroll at its anim speed and face the camera CAM_L1.
		var led = cut("FV2_LED_p01");
		led.AddComponent<fv2_anim_speed>().anim_speed = 100f;
		var glow = led.AddComponent<FV2Illumination_jump>();
		glow.Illum_Body_A = Child("Illum_Body_A", led, typeof(MeshRenderer));
		glow.Illum_Body_B = Child("Illum_Body_B", led, typeof(MeshRenderer));
		glow.Illum_Door_B = Child("Illum_Door_B", led, typeof(MeshRenderer));
		glow.Grow_Blake = Child("Grow_Blake", led, typeof(MeshRenderer));
		glow.Grow_Autoblake_L = Child("Grow_Autoblake_L", led, typeof(MeshRenderer));
		glow.Grow_Autoblake_R = Child("Grow_Autoblake_R", led, typeof(MeshRenderer));
		glow.Player_Camera = cut("CAM_L1").transform;
		glow.Min_val = 0.5f;
		// The noise strips, the pictogram's own clip, and the shake phase's caption and flash.
		foreach (var noise in new[] { cut("Noise_1"), cut("Noise_2") })
		{
			noise.AddComponent<MeshRenderer>();
			noise.AddComponent<Noise_anim>().materials = new[] { new Material(), new Material(), new Material() };
		}
		cut("Cut3_Pictgram").GetComponent<Animation>().clips = new[] { new ClipInfo { name = "Cut_3_jump_pict", length = 2f } };
		cut("Cut3_Pictgram").AddComponent<ContrlMovie>();
		cut("UI_Tameru").AddComponent<MeshRenderer>();
		cut("UI_Tameru").AddComponent<UI_flash>();
		cut("UI_Tameru").AddComponent<Text_Focus>();
		return root;
	}

	/// <summary>The offline demo: the car, two jump levels and their A/B cameras (child 0 of each).</summary>
	static void JumpDemo()
	{
		Camera("Main Camera");
		var car = new GameObject("fv2", typeof(SphereCollider), typeof(MirarixDriver));
		car.AddComponent<IlluminationManager>();
		var demo = Root("JumpMode", typeof(JumpMode)).GetComponent<JumpMode>();
		demo.car = car;
		demo.subobCameraChangeTime = 2f;
		for (int level = 1; level <= 2; level++)
		{
			foreach (var name in new[] { "fv_jump_" + level + "_A", "fv_jump_" + level + "_B", "fv_jump_level_" + level + "_anim" })
			{
				var go = new GameObject(name, typeof(Animation));
				go.transform.parent = demo.transform;
				new GameObject("Camera", typeof(UnityEngine.Camera)).transform.parent = go.transform;
				go.SetActive(false);
			}
		}
	}
}
