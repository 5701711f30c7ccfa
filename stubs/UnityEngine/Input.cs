// Stand-in for the Unity engine (UnityEngine): device input. The host sets touches,
// acceleration, keys and keyboard text; scripts read them as on the device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds the touches, keys, acceleration and keyboard text that the host sets, for scripts to
	/// read back.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2 }

	public static class Input
	{
		static readonly List<Touch> s_touches = new List<Touch>();
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static readonly List<KeyCode> s_pressOnce = new List<KeyCode>();
		static readonly Gyroscope s_gyro = new Gyroscope();

		public static Vector3 acceleration { get; set; } = new Vector3(0f, -0.5f, -0.8f);
		public static Gyroscope gyro { get { return s_gyro; } }
		public static int touchCount { get { return s_touches.Count; } }
		public static Touch[] touches { get { return s_touches.ToArray(); } }
		public static Touch GetTouch(int i) { return s_touches[i]; }
		public static bool GetKey(KeyCode k) { return s_keys.Contains(k); }
		/// <summary>
		/// A name that matches no KeyCode gives false here, while Unity throws an
		/// ArgumentException.
		/// </summary>
		public static bool GetKey(string k) { return GetKey(Parse(k)); }
		static KeyCode Parse(string k) { KeyCode c; return System.Enum.TryParse(k, true, out c) ? c : KeyCode.None; }
		/// <summary>
		/// Returns 0 for every name here, while Unity reads the configured axis and throws for an
		/// axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return 0f; }

		/// <summary>Host: sets the touches of the coming frames directly.</summary>
		public static void SetTouches(params Touch[] touches) { s_touches.Clear(); s_touches.AddRange(touches); }
		/// <summary>Host: holds or releases a key; Press holds it for one frame.</summary>
		public static void SetKey(KeyCode k, bool held) { if (held) s_keys.Add(k); else s_keys.Remove(k); }
		public static void Press(KeyCode k) { s_pressOnce.Add(k); }

		internal static void BeginFrame()
		{
			foreach (var k in s_pressOnce) SetKey(k, true);
		}
		internal static void EndFrame()
		{
			foreach (var k in s_pressOnce) SetKey(k, false);
			s_pressOnce.Clear();
		}
		internal static void Reset() { s_touches.Clear(); s_keys.Clear(); s_pressOnce.Clear(); acceleration = new Vector3(0f, -0.5f, -0.8f); }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// <summary>The on-screen keyboard: the host types its text and closes it with done.</summary>
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard Current { get; private set; }
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) { return Open(text, type, true, false, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection) { return Open(text, type, autocorrection, false, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline) { return Open(text, type, autocorrection, multiline, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure) { return Open(text, type, autocorrection, multiline, secure, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, type, autocorrection, multiline, secure, alert, ""); }
		/// <summary>
		/// Only text is used here: type, autocorrection, multiline, secure, alert and placeholder
		/// are ignored, while Unity passes them on to the device keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
		{
			Current = new TouchScreenKeyboard { text = text, active = true };
			return Current;
		}
		/// <summary>Host: text typed at the keyboard; it closes as done.</summary>
		public static void Type(string text)
		{
			if (Current == null) Current = new TouchScreenKeyboard();
			Current.text = text; Current.done = true; Current.active = false;
		}
	}
}
