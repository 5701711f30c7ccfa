// The host's part of each level: the root objects a level carries and their scripts, no art.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
	static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action>
	{
		{ "Loading", () => {
			Root("GameStart", typeof(GameStart));
		} },
	};

	/// <summary>Builds the named level's roots; a level the host doesn't know stays empty.</summary>
	public static void Load(string name)
	{
		Action build;
		if (s_levels.TryGetValue(name, out build)) build();
		else Debug.Log("Level " + name + " has no roots in the host");
	}

	static GameObject Root(string name, params Type[] scripts)
	{
		var go = new GameObject(name);
		foreach (var t in scripts) go.AddComponent(t);
		return go;
	}
}
