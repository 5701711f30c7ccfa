// The host's part of each level: the root objects a level carries and their scripts, no art.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Levels
{
	static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action>
	{
		{ "Loading", () => {
			Root("GameStart", typeof(GameStart));
			Camera("Main Camera");
			Root("ECPNManager", typeof(ECPNManager));
			var movie = Root("MoviePlayer", typeof(MoviePlayer)).GetComponent<MoviePlayer>();
			movie.MovieFile = "fv2_video1.ogv";
			movie.AudioFile = "";
			movie.SourceType = MobileMovieTexture.FileSourceType.Streaming;
			movie.PixelPerfect = true;
			movie.AutoPlay = true;
			Root("Loading_1", typeof(FV2), typeof(ButtonEventHandler), typeof(Loading_1)).GetComponent<Loading_1>().movieObject = movie;
		} },
		{ "NameSet", () => {
			Camera("Main Camera");
			Root("ECPNManager", typeof(ECPNManager));
			Root("NameSet_2", typeof(FV2), typeof(ButtonEventHandler), typeof(NameSet_2));
		} },
	};

	static Levels()
	{
		AddHome(s_levels);
		AddRace(s_levels);
		AddChampionship(s_levels);
		AddJump(s_levels);
		AddExtras(s_levels);
		AddLibrary(s_levels);
		// The build settings' level list (Application.loadedLevel, LoadLevel(int)).
		Application.Levels = new List<string>(s_levels.Keys).ToArray();
	}

	static partial void AddHome(Dictionary<string, Action> levels);
	static partial void AddRace(Dictionary<string, Action> levels);
	static partial void AddChampionship(Dictionary<string, Action> levels);
	static partial void AddJump(Dictionary<string, Action> levels);
	static partial void AddExtras(Dictionary<string, Action> levels);
	static partial void AddLibrary(Dictionary<string, Action> levels);

	/// <summary>Builds the named level's roots; a level the host doesn't know stays empty.</summary>
	public static void Load(string name)
	{
		Action build;
		if (s_levels.TryGetValue(name, out build)) build();
		else Debug.Log("Level " + name + " has no roots in the host");
	}

	/// <summary>The overlay camera the uniSWF menus draw on.</summary>
	static void Camera(string name)
	{
		var cam = Root(name, typeof(UnityEngine.Camera), typeof(MovieClipOverlayCameraBehaviour));
		cam.tag = "MainCamera";
	}

	static GameObject Root(string name, params Type[] scripts)
	{
		var go = new GameObject(name);
		foreach (var t in scripts) go.AddComponent(t);
		return go;
	}

	/// <summary>A root built inactive, so its scripts wake once their fields are set (as in a scene).</summary>
	static GameObject Inactive(string name, params Type[] scripts)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		foreach (var t in scripts) go.AddComponent(t);
		return go;
	}

	/// <summary>A child at its parent's origin, as in a scene.</summary>
	static GameObject Child(string name, GameObject parent, params Type[] scripts)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		foreach (var t in scripts) go.AddComponent(t);
		return go;
	}
}
