// Stand-in for the Unity engine (UnityEngine): time, screen, application, input, resources,
// player prefs, debug output, yield instructions and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
		/// <summary>
		/// Unity reports progress in steps while an operation runs; this stub gives only 0 until
		/// done and 1 after.
		/// </summary>
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			// Unity caps deltaTime at Time.maximumDeltaTime; here a long step passes through
			// unclamped, scaled only by timeScale.
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; set; } = 1136;
		public static int height { get; set; } = 640;
		public static int sleepTimeout { get; set; }
		/// <summary>
		/// The full-screen argument is ignored, where Unity switches the display mode.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Application
	{
		static string s_root = Path.Combine(Path.GetTempPath(), "alvanix");
		internal static string _loadedLevelName = "";
		/// <summary>The host sets the folder that holds the data paths.</summary>
		public static string DataRoot { get { return s_root; } set { s_root = value; } }
		/// <summary>The folder Resources.Load reads (002_Alvanix/Resources).</summary>
		public static string ResourcesPath { get; set; }
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }
		static string Dir(string n) { var p = Path.Combine(s_root, n); Directory.CreateDirectory(p); return p; }

		public static string loadedLevelName { get { return _loadedLevelName; } }
		/// <summary>Level index: the host's level list when it sets one, else -1.</summary>
		public static string[] Levels { get; set; } = new string[0];
		public static int loadedLevel { get { return Array.IndexOf(Levels, _loadedLevelName); } }
		public static bool isLoadingLevel { get; internal set; }
		public static void LoadLevel(string name) { Engine.RequestLevel(name, false); }
		public static void LoadLevel(int index) { Engine.RequestLevel(Levels[index], false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLevel(name, true); }

		/// <summary>URLs opened and whether Quit was called, for the host to report.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested { get; private set; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Unity shuts the player down; here only the flag is set and OnApplicationQuit is
		/// broadcast at once, and frames keep running.
		/// </summary>
		public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); Engine.Broadcast("OnApplicationQuit", null); }

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static int targetFrameRate { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static void Reset() { OpenedURLs.Clear(); QuitRequested = false; _loadedLevelName = ""; isLoadingLevel = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); Exceptions.Add(e); }
		/// <summary>Exceptions thrown by scripts, which Unity logs and survives.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>
		/// Unity pauses the editor here; this stub does nothing.
		/// </summary>
		public static void Break() { }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary for the process, where Unity keeps them in platform
		/// storage.
		/// </summary>
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		public static void SetString(string k, string v) { s_values[k] = v; }
		public static string GetString(string k) { return GetString(k, ""); }
		public static string GetString(string k, string d) { object v; return s_values.TryGetValue(k, out v) && v is string ? (string)v : d; }
		public static void DeleteAll() { s_values.Clear(); }
	}

	// Attributes: inspector and editor hints have no effect here.
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
	}

	public class ScriptableObject : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Movie", "Wall", "Road", "Car", "HUD", "Item" };
		int _mask;
		public static implicit operator int(LayerMask m) { return m._mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { _mask = i }; }
		public static int NameToLayer(string name) { return Array.IndexOf(s_names, name); }
	}
}
