// The host's part of the "LibraryExample" level: rLib's touch pieces on a 1136x640 screen (world
// x,y at screen pixel x+568, y+320), no art: a camera fitted by rResolutionFit, two 3D buttons, a
// GUI button, a scroll list with its scrollbar, a slider and a frame-extension anime with its .dat,
// watched by the LibraryExample script.
using System;
using System.Collections.Generic;
using System.IO;
using Alvanix.rLib;
using UnityEngine;

public static partial class Levels
{
	static partial void AddLibrary(Dictionary<string, Action> levels)
	{
		levels.Add("LibraryExample", () => {
			// The rGameFramework that reads the touches (made by the first scene when the game runs from Loading).
			GameManager.CreateInstance();
			var cam = Root("Main Camera", typeof(UnityEngine.Camera), typeof(GUILayer), typeof(rResolutionFit)).camera;
			cam.tag = "MainCamera";
			cam.orthographic = true;
			cam.orthographicSize = 320f;
			cam.transform.position = new Vector3(0f, 0f, -10f);
			Root("GUI", typeof(rGUI));
			var example = Inactive("LibraryExample", typeof(LibraryExample)).GetComponent<LibraryExample>();

			var buttons = Root("Buttons");
			example.buttons = new[] { LibraryButton("ButtonA", buttons, -400f, 180f, 100f), LibraryButton("ButtonB", buttons, -200f, 180f, 100f) };

			var gui = Inactive("GUIButton");
			example.guiButton = gui.AddComponent<rGUIButton>();
			example.guiButton.SetButton(new Texture2D(200, 100), new Texture2D(200, 100), new Texture2D(200, 100));
			example.guiButton._rect = new Rect(100f, 300f, 0f, 0f);
			example.guiButton._anchor = TextAnchor.LowerLeft;
			gui.SetActive(true);

			// Three rows (y 0, -80, -160) over ten entries, shown by the list's own camera on layer 8.
			var list = Inactive("List");
			example.list = list.AddComponent<rScrollList>();
			example.list._dispNum = 3;
			example.list._listNum = 10;
			example.list._clipArea = new Rect(0f, -80f, 400f, 240f);
			example.list._clipLayer = 1 << 8;
			for (int i = 0; i < 3; i++) LibraryButton("List" + (i + 1), list, 0f, -80f * i, 70f);
			var bar = LibraryKnob<rScrollbar>("Scrollbar", 300f, 0f);
			bar._min = -100f;
			bar._max = 100f;
			bar._direction = rScrollbar.Direction.Vertical;
			example.list._scrollbar = bar;
			list.SetActive(true);
			example.list.Reset();

			example.slider = LibraryKnob<rSlider>("Slider", -300f, -200f);
			example.slider._min = -100f;
			example.slider._max = 100f;
			example.slider.value = 1f;

			// The .dat goes into the player's StreamingAssets, as a build copies them there.
			string dat = Path.Combine(Application.streamingAssetsPath, "Library");
			Directory.CreateDirectory(dat);
			File.Copy(Path.Combine(Host.RepoRoot(), "002_Alvanix", "StreamingAssets", "Library", "wave.dat"), Path.Combine(dat, "wave.dat"), true);
			var chara = Inactive("Chara");
			chara.transform.position = new Vector3(-400f, -100f, 0f);
			chara.AddComponent<Animation>().clips = new[] { new ClipInfo { name = "wave 01", length = 2f } };
			example.anime = chara.AddComponent<rFrameExtensionAnime>();
			example.anime._sourcePath = "Library";
			example.anime._textureDirectory = "Library/";
			example.face = Child("Body", chara, typeof(SkinnedMeshRenderer)).renderer;
			example.face.material = new Material { mainTexture = Resources.Load("Library/face.1") as Texture2D };
			chara.SetActive(true);
			example.gameObject.SetActive(true);
		});
	}

	static rButton LibraryButton(string name, GameObject parent, float x, float y, float size)
	{
		var go = Child(name, parent, typeof(BoxCollider));
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.GetComponent<BoxCollider>().size = new Vector3(size, size, 1f);
		var button = go.AddComponent<rButton>();
		button.SetButton(new Texture2D(), new Texture2D(), new Texture2D());
		return button;
	}

	/// <summary>A scrollbar or slider: its knob "Point" (a 40-unit button) and its 200-unit "Bar".</summary>
	static T LibraryKnob<T>(string name, float x, float y) where T : rIButton
	{
		var go = Inactive(name);
		go.transform.position = new Vector3(x, y, 0f);
		LibraryButton("Point", go, 0f, 0f, 40f);
		Child("Bar", go, typeof(rBillboard)).transform.localScale = new Vector3(200f, 200f, 1f);
		var knob = go.AddComponent<T>();
		go.SetActive(true);
		return knob;
	}
}
