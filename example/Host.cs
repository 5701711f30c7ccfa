// The host: sets the data folders, loads levels, runs frames and turns typed commands into
// device input, as the Unity player would on a phone.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Host
{
	/// <summary>Finds the repository folder that holds 002_Alvanix.</summary>
	public static string RepoRoot()
	{
		for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "002_Alvanix"))) return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	static GameServer.Server s_server;

	/// <summary>Starts the stand-in servers on 127.0.0.1 (port from GAMESERVER_PORT, 0 = any free
	/// port) unless http_proxy already names a proxy, and points this process's proxy setting at it.</summary>
	public static GameServer.Server StartServers(System.Collections.Generic.IDictionary<string, string> settings = null)
	{
		if (s_server != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy"))) return s_server;
		int port;
		int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_PORT"), out port);
		s_server = GameServer.Server.Start(port, GameServer.Server.FindContentDir(), settings, null);
		string proxy = "http://127.0.0.1:" + s_server.Port;
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy(proxy);
		return s_server;
	}

	/// <summary>Sets the folders and the level loader, then loads the first level.</summary>
	public static void Boot(string dataRoot, string firstLevel)
	{
		Engine.Reset();
		Application.DataRoot = dataRoot;
		Application.ResourcesPath = Path.Combine(RepoRoot(), "002_Alvanix", "Resources");
		// The player's own streaming assets (the intro movie) are installed with it.
		foreach (var f in Directory.GetFiles(Path.Combine(Application.ResourcesPath, "StreamingAssets")))
			File.Copy(f, Path.Combine(Application.streamingAssetsPath, Path.GetFileName(f)), true);
		Engine.LevelLoader = Levels.Load;
		Engine.LoadFirstLevel(firstLevel);
	}

	/// <summary>Runs frames for the given seconds of game time.</summary>
	public static void Run(float seconds)
	{
		int n = Mathf.CeilToInt(seconds / Engine.FrameTime);
		for (int i = 0; i < n; i++) Engine.Step();
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Carries out one typed command; false for "quit".</summary>
	public static bool Command(string line)
	{
		var a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		switch (a[0])
		{
			case "quit": return false;
			case "wait": Run(a.Length > 1 ? F(a[1]) : 1f); break;
			case "tap": Input.Tap(new Vector2(F(a[1]), F(a[2]))); Run(0.1f); break;
			case "hold": Hold(new Vector2(F(a[1]), F(a[2])), a.Length > 3 ? F(a[3]) : 0.5f, Vector2.zero); break;
			case "drag": Hold(new Vector2(F(a[1]), F(a[2])), Engine.FrameTime, new Vector2(F(a[3]), F(a[4]))); Engine.Step(); break;
			case "tilt": Input.acceleration = new Vector3(F(a[1]), F(a[2]), a.Length > 3 ? F(a[3]) : 0f); break;
			case "hand": Leap.Controller.SetHands(Enumerable.Range(0, (a.Length - 1) / 4).Select(i => { var p = new Leap.Vector(F(a[4 * i + 2]), F(a[4 * i + 3]), F(a[4 * i + 4])); return new Leap.Hand(int.Parse(a[4 * i + 1]), p, p); }).ToArray()); break;
			case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Engine.Step(); break;
			case "type": TouchScreenKeyboard.Type(line.Trim().Length > 4 ? line.Trim().Substring(5) : ""); break;
			case "gui": GUI.Press(line.Trim().Length > 3 ? line.Trim().Substring(4) : ""); Engine.Step(); break;
			case "pause": Engine.Broadcast("OnApplicationPause", true); break;
			case "resume": Engine.Broadcast("OnApplicationPause", false); break;
			case "level": if (a.Length > 1) OpenLevel(a[1]); Console.WriteLine("level " + Application.loadedLevelName); break;
			case "press": Console.WriteLine(pumpkin.SwfHost.Press(a[1]) ? "pressed " + a[1] : "no clip " + a[1]); Run(0.5f); break;
			case "show": Console.Write(pumpkin.SwfHost.Dump()); break;
			default: Console.WriteLine("unknown command: " + a[0]); break;
		}
		return true;
	}

	/// <summary>A scene of the game goes through its scene manager (which adds the scene's script);
	/// any other level opens as an editor opens it.</summary>
	static void OpenLevel(string name)
	{
		eScene scene;
		if (Enum.TryParse(name, out scene)) { GameManager.I.JumpFadeScene(scene); Run(3f); }
		else { Application.LoadLevel(name); Engine.Step(); }
	}

	/// <summary>A finger touches at p, moves by delta, stays for the given seconds and lifts.</summary>
	static void Hold(Vector2 p, float seconds, Vector2 delta)
	{
		Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 });
		Engine.Step();
		Input.SetTouches(new Touch { fingerId = 0, position = p + delta, deltaPosition = delta, phase = delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved, tapCount = 1 });
		Run(seconds);
		Input.SetTouches(new Touch { fingerId = 0, position = p + delta, phase = TouchPhase.Ended, tapCount = 1 });
		Engine.Step();
		Input.SetTouches();
	}

	public static void Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("ALVANIX_DATA") ?? Path.Combine(RepoRoot(), "run");
		StartServers(new System.Collections.Generic.Dictionary<string, string> { { "GAMESERVER_DATA", data } });
		Boot(data, "Loading");
		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!Application.QuitRequested)
		{
			string line;
			if (lines.TryTake(out line, (int)(Engine.FrameTime * 1000)))
			{
				if (!Command(line)) break;
			}
			else if (lines.IsCompleted) break;
			else Engine.Step();
		}
		Engine.Broadcast("OnApplicationQuit", null);
	}
}
