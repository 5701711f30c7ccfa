// Stand-in for the Unity engine (UnityEngine): rendering, audio and GUI objects. Drawing and
// audio output do nothing; the objects keep the values the scripts set, and cameras cast the
// plain rays that picking needs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Rendering, GUI and audio objects that hold the values scripts set. GUI calls record texts in
	/// GUI.Shown and report clicks queued by GUI.Press, and cameras build picking rays from their
	/// rect and field of view.
	/// </summary>
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader of that name; Unity returns null when no shader of that name
		/// exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Material(Shader shader) { }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get { return Get("off_MainTex", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("scl_MainTex", Vector2.one); } set { _props["scl_MainTex"] = value; } }
		T Get<T>(string k, T d) { object v; return _props.TryGetValue(k, out v) ? (T)v : d; }
		public void SetTextureOffset(string n, Vector2 v) { _props["off" + n] = v; }
		public Material() { }
	}

	public class Renderer : Component
	{
		Material[] _materials = { new Material() };
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// material and sharedMaterial give the same object here; in Unity, reading material makes
		/// a per-renderer copy of the shared one.
		/// </summary>
		public Material material { get { return _materials[0]; } set { _materials[0] = value; } }
		public Material sharedMaterial { get { return _materials[0]; } set { _materials[0] = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int vertexCount { get { return vertices.Length; } }
	}
	public class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	/// <summary>A texture that keeps its pixels (white by default).</summary>
	public class Texture2D : Texture
	{
		Color[] _pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D() : this(2, 2) { }
		public bool Resize(int w, int h) { width = w; height = h; _pixels = Enumerable.Repeat(Color.white, w * h).ToArray(); return true; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])_pixels.Clone(); }
		public void Apply() { }
		/// <summary>Keeps the image bytes; the size stays as is (no decoder).</summary>
		public bool LoadImage(byte[] data) { EncodedBytes = data; return data != null; }
		public byte[] EncodedBytes { get; private set; }
	}
	public class RenderTexture : Texture { }

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		/// <summary>
		/// A disabled camera tagged MainCamera can be returned here; Unity's Camera.main takes the
		/// first enabled one.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { var r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public int cullingMask { get; set; } = -1;
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// Setting aspect is ignored here, so it always follows pixelRect; in Unity a set value
		/// overrides it until ResetAspect.
		/// </summary>
		public float aspect { get { var r = pixelRect; return r.height == 0 ? 1f : r.width / r.height; } set { } }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }
		public Ray ScreenPointToRay(Vector3 p)
		{
			var r = pixelRect;
			float nx = (p.x - r.x) / r.width * 2f - 1f, ny = (p.y - r.y) / r.height * 2f - 1f;
			if (orthographic)
			{
				var o = transform.TransformPoint(new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f));
				return new Ray(o, transform.forward);
			}
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Ray(transform.position, transform.TransformDirection(new Vector3(nx * t * aspect, ny * t, 1f)));
		}
	}

	public class Font : Object { public Material material { get; set; } = new Material(); }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) { return HitTest(screenPosition, null); }
		public virtual bool HitTest(Vector3 p, Camera camera) { return GetScreenRect().Contains(p); }
		public virtual Rect GetScreenRect() { return new Rect(); }
	}
	/// <summary>A screen-space texture placed by its transform's x/y (0..1) plus its pixel inset.</summary>
	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
		public override Rect GetScreenRect()
		{
			var p = transform.position;
			var i = pixelInset;
			return new Rect(p.x * Screen.width + i.x, p.y * Screen.height + i.y, i.width, i.height);
		}
	}
	public class GUIText : GUIElement
	{
		public string text { get; set; }
		public Vector2 pixelOffset { get; set; }
		public TextAnchor anchor { get; set; }
	}
	public class GUILayer : Behaviour
	{
		/// <summary>The topmost enabled GUITexture/GUIText under the point.</summary>
		public GUIElement HitTest(Vector3 p)
		{
			return FindObjectsOfType(typeof(GUIElement)).Cast<GUIElement>().Where(g => g.enabled && g.HitTest(p)).OrderByDescending(g => g.transform.position.z).FirstOrDefault();
		}
	}

	public class GUIStyleState { public Texture2D background { get; set; } public Color textColor { get; set; } = Color.black; }
	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Copies only fontSize, alignment, font and normal, and shares normal with other instead
		/// of copying it; Unity's copy constructor copies every property.
		/// </summary>
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; font = other.font; normal = other.normal; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}
	public class GUIContent
	{
		public string text; public Texture image; public string tooltip;
		public GUIContent() { }
	}
	public class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
	}

	/// <summary>Immediate-mode GUI: nothing is drawn. A button reports a click when the host
	/// presses the button of that text (GUI.Press), as a touch on it would.</summary>
	public static class GUI
	{
		static readonly HashSet<string> s_pressed = new HashSet<string>();
		static readonly List<string> s_shown = new List<string>();
		/// <summary>Host: presses the OnGUI button whose text is given, during the next OnGUI pass.</summary>
		public static void Press(string text) { s_pressed.Add(text ?? ""); }
		/// <summary>Texts of the buttons, labels and fields drawn in the last OnGUI pass.</summary>
		public static IList<string> Shown { get { return s_shown; } }
		internal static void BeginPass() { s_shown.Clear(); }
		internal static void EndPass() { s_pressed.Clear(); }
		static bool Clicked(string text) { s_shown.Add("[" + text + "]"); return s_pressed.Contains(text ?? ""); }

		public static GUISkin skin { get; set; } = new GUISkin();
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void Label(Rect r, string text) { s_shown.Add(text); }
		public static void Label(Rect r, string text, GUIStyle s) { s_shown.Add(text); }
		public static void Box(Rect r, string text) { s_shown.Add(text); }
		public static bool Button(Rect r, string text) { return Clicked(text); }
		public static bool Button(Rect r, string text, GUIStyle s) { return Clicked(text); }
		public static bool Button(Rect r, GUIContent c, GUIStyle s) { return Clicked(c.text); }
		public static string TextArea(Rect r, string text) { s_shown.Add(text); return text; }
		public static string TextArea(Rect r, string text, int max) { s_shown.Add(text); return text; }
		public static float HorizontalSlider(Rect r, float v, float min, float max) { return v; }
		public static float VerticalSlider(Rect r, float v, float min, float max) { return v; }
	}
	public static class GUILayout
	{
		public static void Label(string text) { GUI.Shown.Add(text); }
		public static bool Button(string text) { return GUI.Button(new Rect(), text); }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public class AudioClip : Object
	{
		internal float _length = 1f;
		public float length { get { return _length; } }
		internal Func<bool> _ready;
		public bool isReadyToPlay { get { return _ready == null || _ready(); } }
		float[] _data;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return new AudioClip { name = name, _length = (float)lengthSamples / frequency }; }
		public bool SetData(float[] data, int offset) { _data = data; return true; }
		public bool GetData(float[] data, int offset) { if (_data != null) Array.Copy(_data, 0, data, 0, Math.Min(data.Length, _data.Length)); return true; }
	}
	/// <summary>Keeps the play state: a non-looping clip stops once its length has played.</summary>
	public class AudioSource : Behaviour
	{
		float _started;
		bool _playing, _paused;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused) return false;
				if (!loop && (clip == null || Time.time - _started >= clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)))) _playing = false;
				return _playing;
			}
		}
		public void Play() { _playing = true; _paused = false; _started = Time.time; }
		public void Stop() { _playing = false; _paused = false; }
		public void Pause() { if (_playing) _paused = true; }
		/// <summary>
		/// Plays nothing; Unity creates a temporary object whose AudioSource plays the clip.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p, float volume) { }
	}
}
