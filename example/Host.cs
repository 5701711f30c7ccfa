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
		s_paused = false;
		Application.DataRoot = dataRoot;
		Application.ResourcesPath = Path.Combine(RepoRoot(), "002_Alvanix", "Resources");
		// The player's own streaming assets (the intro movie) are installed with it.
		foreach (var f in Directory.GetFiles(Path.Combine(Application.ResourcesPath, "StreamingAssets")))
			File.Copy(f, Path.Combine(Application.streamingAssetsPath, Path.GetFileName(f)), true);
		Engine.LevelLoader = Levels.Load;
		Engine.LoadFirstLevel(firstLevel);
	}

	static bool s_paused;

	/// <summary>Runs frames for the given seconds of game time; a paused phone runs none, only real time passes.</summary>
	public static void Run(float seconds)
	{
		if (s_paused) { Thread.Sleep((int)(seconds * 1000)); return; }
		int n = Mathf.CeilToInt(seconds / Engine.FrameTime);
		for (int i = 0; i < n; i++) Engine.Step();
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Carries out one typed command; false for "quit". A wrong or missing argument is reported
	/// and the next command is read.</summary>
	public static bool Command(string line)
	{
		try { return Do(line); }
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			Console.WriteLine(line.Trim() + ": " + e.Message);
			return true;
		}
	}

	static bool Do(string line)
	{
		var a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		switch (a[0])
		{
			case "quit": return false;
			case "wait": Run(a.Length > 1 ? F(a[1]) : 1f); break;
			case "tap": Hold(new Vector2(F(a[1]), F(a[2])), 0.1f, Vector2.zero); break;
			case "hold": Hold(new Vector2(F(a[1]), F(a[2])), a.Length > 3 ? F(a[3]) : 0.5f, Vector2.zero); break;
			case "drag": Hold(new Vector2(F(a[1]), F(a[2])), Engine.FrameTime, new Vector2(F(a[3]), F(a[4]))); Run(Engine.FrameTime); break;
			case "tilt": Input.acceleration = new Vector3(F(a[1]), F(a[2]), a.Length > 3 ? F(a[3]) : 0f); break;
			case "hand": Leap.Controller.SetHands(Enumerable.Range(0, (a.Length - 1) / 4).Select(i => { var p = new Leap.Vector(F(a[4 * i + 2]), F(a[4 * i + 3]), F(a[4 * i + 4])); return new Leap.Hand(int.Parse(a[4 * i + 1]), p, p); }).ToArray()); break;
			case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Run(Engine.FrameTime); break;
			case "type": TouchScreenKeyboard.Type(line.Trim().Length > 4 ? line.Trim().Substring(5) : ""); break;
			case "gui": GUI.Press(line.Trim().Length > 3 ? line.Trim().Substring(4) : ""); Run(Engine.FrameTime); break;
			case "pause": Engine.Broadcast("OnApplicationPause", true); s_paused = true; break;
			case "resume": s_paused = false; Engine.Broadcast("OnApplicationPause", false); break;
			case "level": if (a.Length > 1) OpenLevel(a[1]); Console.WriteLine("level " + Application.loadedLevelName); break;
			case "press": Console.WriteLine(pumpkin.SwfHost.Press(a[1]) ? "pressed " + a[1] : "no clip " + a[1]); Run(0.5f); break;
			case "show": Show(); break;
			default: Console.WriteLine("unknown command: " + a[0]); break;
		}
		return true;
	}

	/// <summary>What the player sees and hears, one line each: the uniSWF stages, the OnGUI texts and
	/// buttons of the last frame ("gui: [Restart]") and each sound playing ("sound: goal SE").</summary>
	static void Show()
	{
		Console.Write(pumpkin.SwfHost.Dump());
		foreach (var t in GUI.Shown) if (!string.IsNullOrEmpty(t)) Console.WriteLine("gui: " + t);
		var bgm = Alvanix.rLib.rSoundManager.I != null && Alvanix.rLib.rSoundManager.I.CurrentBgm != null ? Alvanix.rLib.rSoundManager.I.CurrentBgm.Clip : null;
		foreach (AudioSource s in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
			if (s.isPlaying) Console.WriteLine("sound: " + (s.clip != null ? s.clip.name : "") + (s.clip != null && s.clip == bgm ? " BGM" : " SE") + (s.loop ? " looped" : ""));
	}

	/// <summary>A scene of the game goes through its scene manager (which adds the scene's script);
	/// any other level opens as an editor opens it.</summary>
	static void OpenLevel(string name)
	{
		eScene scene;
		if (Enum.TryParse(name, out scene)) { GameManager.I.JumpFadeScene(scene); Run(3f); }
		else { Application.LoadLevel(name); Run(Engine.FrameTime); }
	}

	/// <summary>A finger touches at p, moves by delta, stays for the given seconds and lifts.</summary>
	static void Hold(Vector2 p, float seconds, Vector2 delta)
	{
		Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 });
		Run(Engine.FrameTime);
		Input.SetTouches(new Touch { fingerId = 0, position = p + delta, deltaPosition = delta, phase = delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved, tapCount = 1 });
		Run(seconds);
		Input.SetTouches(new Touch { fingerId = 0, position = p + delta, phase = TouchPhase.Ended, tapCount = 1 });
		Run(Engine.FrameTime);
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
			else if (!s_paused) Engine.Step();
		}
		Engine.Broadcast("OnApplicationQuit", null);
	}
}
