// The host's part of the scripts that no game level names: "LeapMotion" (the Leap Motion cursor,
// energy balls and lamps), "JumpSimulator" and "JumpBigScreen" (the jump cut-scene's simulator and
// big-screen copies, built like Course_Jump), "JumpOldCutScene" (the older cut-scene and its
// captions) and "EffectsAndSamples" (decoration, debug and sample views on plain objects). No art;
// field values no file names are the host's own.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Levels
{
	/// <summary>Events of the older cut-scene's "jump_animation" clip (seconds): its cuts and Text1's captions.</summary>
	static readonly KeyValuePair<float, string>[] s_oldJumpTimeline = {
		new KeyValuePair<float, string>(0.5f, "Cut_1"), new KeyValuePair<float, string>(0.5f, "Text_0"),
		new KeyValuePair<float, string>(2f, "Text_1"),
		new KeyValuePair<float, string>(3f, "Cut_2"),
		new KeyValuePair<float, string>(5f, "Cut_3"), new KeyValuePair<float, string>(5f, "Cut3_Text_1_F"), new KeyValuePair<float, string>(5f, "Text_2"),
		new KeyValuePair<float, string>(7f, "Cut3_Text_2_F"), new KeyValuePair<float, string>(7f, "Text_3"),
		new KeyValuePair<float, string>(8f, "Cut_3_Bridge_F"),
		new KeyValuePair<float, string>(9f, "Cut3_Text_3_F"), new KeyValuePair<float, string>(9f, "Cut_3_Door_F_3"),
		new KeyValuePair<float, string>(10f, "Cut_3_Door_F_2"),
		new KeyValuePair<float, string>(11f, "Cut_3_Door_F_1"), new KeyValuePair<float, string>(11f, "Text_4"),
		new KeyValuePair<float, string>(13f, "Cut3_Text_4_F"),
		new KeyValuePair<float, string>(15f, "Cut_4"), new KeyValuePair<float, string>(15f, "Text_5"),
		new KeyValuePair<float, string>(17f, "Cut_4_Text_2_F"), new KeyValuePair<float, string>(17f, "Text_6"),
		new KeyValuePair<float, string>(19f, "Cut_4_Text_3_F"), new KeyValuePair<float, string>(19f, "Text_7"),
		new KeyValuePair<float, string>(21f, "Cut_4_Text_4_F"), new KeyValuePair<float, string>(21f, "Text_8"),
		new KeyValuePair<float, string>(23f, "Cut_3_count_F"),
		new KeyValuePair<float, string>(24f, "Cut_2_count_F"),
		new KeyValuePair<float, string>(25f, "Cut_4_1_F"),
		new KeyValuePair<float, string>(26f, "Cut_4_0_F"), new KeyValuePair<float, string>(26f, "Text_Clean"), new KeyValuePair<float, string>(26f, "jimaku_off"),
		new KeyValuePair<float, string>(28f, "Cut_6"),
		new KeyValuePair<float, string>(29f, "SlowMotion"),
	};

	static partial void AddExtras(Dictionary<string, Action> levels)
	{
		levels.Add("LeapMotion", () => {
			// LeapData first: the others read the hands it takes from the device each frame.
			var data = Root("LeapData", typeof(LeapData)).GetComponent<LeapData>();
			var cursor = Root("LeapCursor", typeof(LeapCursor)).GetComponent<LeapCursor>();
			Root("EnergyMotion", typeof(EnergyMotion)).GetComponent<EnergyMotion>()._ball = new GameObject("EnergyBall");
			data.theObject = cursor.theObject = Lamp("Lamp");
			data.theObjectBase = cursor.theObjectBase = Lamp("LampBase");
			cursor.Effect = Inactive("Effect");
		});
		levels.Add("JumpSimulator", () => {
			ServerScreen();
			JumpCutScene("SIM_Jump_scene", typeof(SIM_Jump_scene), "jump_animation", typeof(SIM_tamaru));
		});
		levels.Add("JumpBigScreen", () => {
			ServerScreen();
			var scene = JumpCutScene("SCR_Jump_scene", typeof(SCR_Jump_scene), "SCR_jump_animation", typeof(SCR_tamaru)).GetComponent<SCR_Jump_scene>();
			var se = Bundle("SE.unity3d");
			scene._sound1 = se.Load("fv2_onlinejump_1") as AudioClip;
			scene._sound2 = se.Load("fv2_onlinejump_2") as AudioClip;
			Root("SCR_Text", typeof(SCR_Text));
		});
		levels.Add("JumpOldCutScene", () => {
			var root = Root("fv_jump_anim", typeof(Animation), typeof(fv_jump_anim), typeof(Text1));
			var scene = root.GetComponent<fv_jump_anim>();
			foreach (var f in typeof(fv_jump_anim).GetFields())
			{
				if (f.FieldType != typeof(GameObject) || f.Name == "MainAnim") continue;
				var go = Child(f.Name, root, typeof(Animation));
				go.SetActive(f.Name == "Cut1");
				f.SetValue(scene, go);
			}
			scene.MainAnim = root;
			// The car's run and run-back, and the third cut's camera (the doors, the bridge and the count).
			scene.Cut1.animation.clips = new[] { new ClipInfo { name = "Cut_1_run", length = 15f }, new ClipInfo { name = "Cut_4_run_back", length = 15f } };
			scene.Cut3.animation.clips = new[] { new ClipInfo { name = "Cut_3_4_5", length = 10f } };
			var clip = new ClipInfo { name = "jump_animation", length = 30f, events = new ClipEvent[s_oldJumpTimeline.Length] };
			for (int i = 0; i < s_oldJumpTimeline.Length; i++) clip.events[i] = new ClipEvent { time = s_oldJumpTimeline[i].Key, functionName = s_oldJumpTimeline[i].Value };
			root.GetComponent<Animation>().clips = new[] { clip };
		});
		levels.Add("EffectsAndSamples", () => {
			var cam = Root("Main Camera", typeof(UnityEngine.Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 0, -10);
			Root("LookatCamera", typeof(LookatCamera)).transform.position = new Vector3(3, 0, 5);
			Root("IconTime", typeof(MeshRenderer), typeof(IconTime));
			Root("UV_Anim", typeof(MeshRenderer), typeof(Noise_anim).Assembly.GetType("UV_Anim"));
			Root("Countdown", typeof(Countdown));
			Root("SampleInfo", typeof(SampleInfo));
			var show = Root("ShowExample", typeof(ShowExample)).GetComponent<ShowExample>();
			typeof(ShowExample).GetField("data", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(show, Bundle("Database.unity3d").Load("Database"));
			// A car clip that its own event freezes half-way.
			var fv2 = Root("fv2_anim_stop", typeof(Animation), typeof(fv2_anim_stop));
			fv2.animation.clips = new[] { new ClipInfo { name = "fv2_move", length = 4f, loop = true, events = new[] { new ClipEvent { time = 2f, functionName = "anim_speed_0" } } } };
			// The debug panel scrubs its camera's roll clip to the slider's value.
			var roll = Root("tw_cam_roll", typeof(tw_cam_roll)).GetComponent<tw_cam_roll>();
			roll.roll_camera = Root("RollCamera", typeof(UnityEngine.Camera), typeof(Animation));
			roll.roll_camera.animation.clips = new[] { new ClipInfo { name = "Take 001", length = 5f } };
			roll.hSliderValue1 = 2.5f;
			// The movie sample's log of the end of its movie.
			var movie = Root("MoviePlayer", typeof(MoviePlayer)).GetComponent<MoviePlayer>();
			movie.MovieFile = "fv2_video1.ogv";
			movie.AudioFile = "";
			movie.SourceType = MobileMovieTexture.FileSourceType.Streaming;
			movie.AutoPlay = true;
			movie.GetComponentInChildren<MobileMovieTexture>().gameObject.AddComponent<TestMobileTexture>();
			// A floating body that bobs into and out of a car's personal area (a trigger looking down at it).
			var body = Root("Text_sin", typeof(BoxCollider), typeof(Rigidbody), typeof(Text_sin));
			body.transform.position = new Vector3(0, 0, 5);
			var area = Inactive("PersonalArea", typeof(BoxCollider), typeof(MirarixPersonalArea), typeof(MirarixContactManager));
			area.collider.isTrigger = true;
			area.transform.position = new Vector3(0, 1.5f, 5);
			area.transform.rotation = Quaternion.Euler(90, 0, 0);
			area.GetComponent<MirarixPersonalArea>().target = body.transform;
			area.SetActive(true);
		});
	}

	/// <summary>A Leap lamp with its two clips.</summary>
	static GameObject Lamp(string name)
	{
		var lamp = Root(name, typeof(Animation));
		lamp.animation.clips = new[] { new ClipInfo { name = "Effect_Off", length = 1f, loop = true }, new ClipInfo { name = "Effect_On", length = 1f, loop = true } };
		return lamp;
	}

	/// <summary>An asset bundle of the content server's files, for assets a scene holds itself.</summary>
	static AssetBundle Bundle(string file)
	{
		return AssetBundle.CreateFromMemoryImmediate(File.ReadAllBytes(Path.Combine(Host.RepoRoot(), "002_Alvanix", "Bundles", file)));
	}
}
