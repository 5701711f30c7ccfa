// Stand-in for the uniSWF plug-in: the behaviours that put clips on screen. The overlay's stage is
// drawn over the camera named overlayCameraName; a MovieClipBehaviour shows one clip on its own
// object. Nothing is drawn: SwfHost reads what they show.
using UnityEngine;

namespace pumpkin.display
{
	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public static string overlayCameraName = "Main Camera";
		static MovieClipOverlayCameraBehaviour s_instance;

		public Stage stage { get; private set; } = new Stage();

		// The overlay of the current scene, put on the camera object named overlayCameraName (made if
		// the scene has none) the first time it is asked for.
		public static MovieClipOverlayCameraBehaviour instance
		{
			get
			{
				if (s_instance == null)
				{
					GameObject go = GameObject.Find(overlayCameraName);
					if (go == null)
					{
						go = new GameObject(overlayCameraName);
						go.AddComponent<Camera>();
					}
					s_instance = go.GetComponent<MovieClipOverlayCameraBehaviour>();
					if (s_instance == null) s_instance = go.AddComponent<global::MovieClipOverlayCameraBehaviour>();
				}
				return s_instance;
			}
		}

		internal static MovieClipOverlayCameraBehaviour Current { get { return s_instance; } }
	}
}

// The game names the overlay both as pumpkin.display.MovieClipOverlayCameraBehaviour (Home_3) and
// without importing pumpkin.display (HomeMenuManager); this global name resolves the latter, and
// the overlay the stand-in makes is of this class so that GetComponent by either name finds it.
public class MovieClipOverlayCameraBehaviour : pumpkin.display.MovieClipOverlayCameraBehaviour
{
}

// The game names this behaviour only without a namespace (UILoaderSwf*). "symbol" is the clip it
// shows, as "SwfData/x.swf:symbol" (set in the prefab).
public class MovieClipBehaviour : MonoBehaviour
{
	public string symbol;
	pumpkin.display.MovieClip _movieClip;

	public pumpkin.display.MovieClip movieClip
	{
		get
		{
			if (_movieClip == null) _movieClip = new pumpkin.display.MovieClip(symbol);
			return _movieClip;
		}
	}

	// Fits the clip's pixels to an orthographic camera; with nothing drawn there is nothing to fit.
	public void calcOthoScale(Camera camera)
	{
	}
}
