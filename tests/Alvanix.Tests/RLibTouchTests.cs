/*
 * Tests rLib's touch input, picking, buttons, GUI layout, scroll list and knobs by building small
 * scenes and stepping a simulated engine one frame at a time. Each test first calls RLib.Boot,
 * which resets the engine and builds the GameManager object that rLib needs, then adds cameras and
 * collider boxes with RLib.Cam and RLib.Box. RLib.Frame installs the touches for a frame before
 * stepping, so each step reads exactly the fingers passed to it. Dispose resets the engine again
 * after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

/// <summary>Sets up what GameManager sets up for rLib: the framework, Touch.Init, the sound manager and the target size.</summary>
static class RLib
{
	/// <summary>
	/// Reset comes before clearing Debug.Exceptions, so tests asserting an empty list see only
	/// their own exceptions. The graphics target stays 1136x640 whatever w and h are, which the
	/// virtual-position and layout theories depend on.
	/// </summary>
	public static rGameFramework Boot(int w = 1136, int h = 640)
	{
		Engine.Reset();
		Debug.Exceptions.Clear();
		Screen.SetResolution(w, h, false);
		// A new random directory name on each boot, so no two boots share a data root.
		Application.DataRoot = Path.Combine(Path.GetTempPath(), "rlib-" + Guid.NewGuid().ToString("N"));
		var go = new GameObject("GameManager");
		var fw = go.AddComponent<rGameFramework>();
		// The third argument sets TouchMax to 2, as InputTouchCopiesUpToTouchMax asserts; the
		// six-finger test calls Init again with 6.
		fw.Touch.Init(0, 2, w, h);
		rSoundManager.CreateInstance(go);
		rSoundManager.I.DefaultAudioSource = go.AddComponent<rAudioSource>();
		rGraphics.I.Initialize(new rVector2(1136f, 640f));
		return fw;
	}

	/// <summary>
	/// deltaTime is one engine frame; id defaults to finger 0 and the delta to zero.
	/// </summary>
	public static Touch T(float x, float y, TouchPhase p, float dx = 0, float dy = 0, int id = 0)
	{
		return new Touch { fingerId = id, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = p, deltaTime = Engine.FrameTime, tapCount = 1 };
	}

	/// <summary>
	/// Frame() with no arguments installs an empty set, so the finger is gone without an Ended
	/// phase, as the GUI button test relies on.
	/// </summary>
	public static void Frame(params Touch[] touches) { Input.SetTouches(touches); Engine.Step(); }

	/// <summary>An orthographic camera showing world x,y at screen pixel (x + w/2, y + h/2) on a 1136x640 screen.</summary>
	public static Camera Cam(float depth = 0, int mask = -1)
	{
		// Half the screen height as orthographic size makes one world unit one pixel: a box at
		// world x -200 sits under screen pixel (368, 320).
		var cam = new GameObject("Cam").AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2f;
		cam.depth = depth;
		// The default mask -1 sees every layer; the picking test narrows it to single layers.
		cam.cullingMask = mask;
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	/// <summary>
	/// The collider is size x size x 1 around the object, so a default box at the origin covers
	/// pixels 518..618 by 270..370.
	/// </summary>
	public static T Box<T>(string name, float x, float y, float size = 100, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		// The parent is set before localPosition, so the position is relative to it, e.g. list
		// rows at y 0, -80, -160 under List.
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
		return go.AddComponent<T>();
	}
}

/// <summary>
/// xUnit makes a new instance for each test and calls Dispose after it, so no engine state carries
/// over.
/// </summary>
public class RLibTouchTests : IDisposable
{
	public void Dispose() { Engine.Reset(); }

	[Fact]
	public void TouchPicksButtonAndFollowsItsFlags()
	{
		// The touch at (568, 320) is the screen centre, which is world (0, 0) where the button
		// sits.
		RLib.Boot();
		RLib.Cam();
		var btn = RLib.Box<rButton>("Btn", 0, 0);
		var seen = new List<string>();
		RLib.Frame(RLib.T(568, 320, TouchPhase.Began));
		seen.Add("push " + btn.push + " hold " + btn.hold);
		RLib.Frame(RLib.T(570, 320, TouchPhase.Moved, 2, 0));
		seen.Add("push " + btn.push + " hold " + btn.hold);
		RLib.Frame(RLib.T(570, 320, TouchPhase.Ended));
		seen.Add("release " + btn.release);
		RLib.Frame();
		seen.Add("release " + btn.release);
		// push is true only on the Began frame and hold from the next one; release lasts one
		// frame.
		Assert.Equal(new[] { "push True hold False", "push False hold True", "release True", "release False" }, seen);
		Assert.Same(btn, btn.touchData.target);
		// Three quick taps, each while the 0.1 s revert is pending, leave it back where it rests.
		for (int i = 0; i < 3; i++) { RLib.Frame(RLib.T(568, 320, TouchPhase.Began)); RLib.Frame(RLib.T(568, 320, TouchPhase.Ended)); }
		// Ten empty frames give any pending revert time to finish before the rest position is
		// checked.
		for (int i = 0; i < 10; i++) RLib.Frame();
		Assert.Equal(Vector3.zero, btn.transform.localPosition);
	}

	[Fact]
	public void InputTouchCopiesUpToTouchMaxAndInvalidHidesThem()
	{
		var fw = RLib.Boot();
		// Three fingers with TouchMax 2: the third (id 2) is not copied, so GetTouch(2) is null.
		RLib.Frame(RLib.T(10, 20, TouchPhase.Began), RLib.T(30, 40, TouchPhase.Began, id: 1), RLib.T(50, 60, TouchPhase.Began, id: 2));
		var t = fw.Touch;
		Assert.Equal(2, t.TouchMax);
		Assert.True(t.IsTouchNow);
		Assert.Equal(rTouchPhase.Began, t.GetTouch(1).phase);
		Assert.Equal(30f, t.GetTouch(1).position.x);
		Assert.Null(t.GetTouch(2));
		RLib.Frame(RLib.T(15, 20, TouchPhase.Moved, 5, 0), RLib.T(30, 40, TouchPhase.Stationary, id: 1));
		// originPos keeps the Began position 10 while the position has moved to 15.
		Assert.Equal(10f, t.GetTouch().originPos.x);
		Assert.Equal(rTouchPhase.Stationary, t.GetTouch(1).phase);
		RLib.Frame(RLib.T(15, 20, TouchPhase.Ended));
		Assert.True(t.IsRelease);
		// Invalid is set after the release frame and hides the touch from IsTouch.
		t.Invalid = true;
		Assert.False(t.IsTouch);
	}

	/// <summary>The top camera whose mask hits wins; cursor in/out go to the objects the finger moves across; a grab stays on its object.</summary>
	[Fact]
	public void PickingUsesCamerasByDepthAndSendsCursorAndTouchEvents()
	{
		RLib.Boot();
		// The depth-0 camera sees only layer 8 (A), the depth-1 camera only layer 9 (B).
		RLib.Cam(0, 1 << 8);
		RLib.Cam(1, 1 << 9);
		var log = new List<string>();
		var a = RLib.Box<rTouchObject>("A", -200, 0);
		var b = RLib.Box<rTouchObject>("B", 200, 0);
		a.gameObject.layer = 8;
		b.gameObject.layer = 9;
		foreach (var o in new[] { a, b })
		{
			string n = o.name;
			o.OnTouchDownEvent += d => log.Add(n + " down");
			o.OnTouchUpEvent += d => log.Add(n + " up");
			o.OnTouchSlideEvent += d => log.Add(n + " slide");
			o.OnCursorInEvent += d => log.Add(n + " in");
			o.OnCursorOutEvent += d => log.Add(n + " out");
			o.OnCursorOnEvent += d => log.Add(n + " on");
		}
		// Pixel 368 is world x -200 (A); pixel 768 is world x 200 (B).
		RLib.Frame(RLib.T(368, 320, TouchPhase.Began));
		RLib.Frame(RLib.T(768, 320, TouchPhase.Moved, 400, 0));
		RLib.Frame(RLib.T(768, 320, TouchPhase.Ended));
		// The slide and up go to A though the finger ends over B: the grab stays on the object
		// first touched.
		Assert.Equal(new[] { "A in", "A down", "B in", "A out", "A slide", "B on", "B out", "A up" }, log);
		Assert.Same(a.GetComponent<BoxCollider>(), a.Collider.col);
	}

	[Fact]
	public void TouchOnColliderWithoutTouchObjectGrabsNothing()
	{
		RLib.Boot();
		RLib.Cam();
		// The wall at the origin has a collider but no rTouchObject; Other at x 300 is away from
		// the finger at world x 0.
		new GameObject("Wall").AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		RLib.Box<rTouchObject>("Other", 300, 0);
		RLib.Frame(RLib.T(568, 320, TouchPhase.Began));
		Assert.False(rTouchController.I.isTouchObject);
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void SixFingersWithTouchMaxSixGrabWithinTheFiveSlots()
	{
		var fw = RLib.Boot();
		// Init again overrides Boot's TouchMax of 2.
		fw.Touch.Init(0, 6, 1136, 640);
		RLib.Cam();
		var obj = RLib.Box<rTouchObject>("Obj", 0, 0);
		// All six fingers begin on the same box in one frame.
		RLib.Frame(Enumerable.Range(0, 6).Select(i => RLib.T(568, 320, TouchPhase.Began, id: i)).ToArray());
		Assert.Empty(Debug.Exceptions);
		Assert.Same(obj, rTouchController.I.GetTouchObject(4));
	}

	[Fact]
	public void IsClickWithoutAFingerIsFalse()
	{
		var fw = RLib.Boot();
		// A frame with no fingers: IsClick must not fail on the missing touch.
		RLib.Frame();
		Assert.False(fw.Touch.IsClick());
		RLib.Frame(RLib.T(10, 20, TouchPhase.Began));
		Assert.True(fw.Touch.IsClick());
	}

	/// <summary>Each sign pattern of touch0 against the other fingers is a pinch in or a pinch out, never both.</summary>
	[Theory]
	[InlineData(3, 1, -1, true)]
	[InlineData(3, -1, 1, false)]
	[InlineData(4, -1, -1, true)]
	[InlineData(4, 1, -1, true)]
	[InlineData(4, -1, 1, false)]
	public void PinchPatternIsEitherInOrOut(int fingers, float dx, float dy, bool pinchIn)
	{
		var fw = RLib.Boot();
		// The touches are installed without stepping the engine. Finger 0 moves by (dx, dy) and
		// every other finger by the opposite, e.g. 3 fingers with (1, -1) expect pinch in.
		Input.SetTouches(Enumerable.Range(0, fingers).Select(i => i == 0 ? RLib.T(0, 0, TouchPhase.Moved, dx, dy) : RLib.T(0, 0, TouchPhase.Moved, -dx, -dy, i)).ToArray());
		var t = fw.Touch;
		Assert.Equal(pinchIn, fingers == 3 ? t.IsPinchIn3() : t.IsPinchIn4());
		Assert.Equal(!pinchIn, fingers == 3 ? t.IsPinchOut3() : t.IsPinchOut4());
	}

	/// <summary>A point's offset from the screen centre in target (1136x640) units, on a doubled and on a letterboxed screen.</summary>
	[Theory]
	[InlineData(1136, 640, 668, 420, 100, 100)]
	[InlineData(2272, 1280, 1336, 840, 100, 100)]
	[InlineData(1136, 852, 668, 526, 100, 100)]
	public void VirtualScreenPositionIsInTargetUnits(int w, int h, float px, float py, float vx, float vy)
	{
		// Row 1: (668, 420) is 100,100 from the centre (568, 320). Row 2: 200,200 pixels from
		// (1136, 640) at scale 0.5 gives 100,100. Row 3: the 1136 width fits at scale 1, and
		// 668,526 is 100,100 from the centre (568, 426).
		var fw = RLib.Boot(w, h);
		RLib.Frame(RLib.T(px, py, TouchPhase.Began));
		var v = fw.Touch.GetTouch().virtualScreenPosition;
		Assert.Equal(vx, v.x, 3);
		Assert.Equal(vy, v.y, 3);
	}

	[Fact]
	public void GuiButtonGetsPushThenReleaseWithItsTextures()
	{
		RLib.Boot();
		// The camera gets a GUILayer and an rGUI object exists before the button is built.
		RLib.Cam().gameObject.AddComponent<GUILayer>();
		new GameObject("GUI").AddComponent<rGUI>();
		var go = new GameObject("Button");
		// The object stays inactive while its fields are set, so the setup Unity runs on
		// activation sees them.
		go.SetActive(false);
		var btn = go.AddComponent<rGUIButton>();
		Texture2D normal = new Texture2D(200, 100) { name = "n" }, hover = new Texture2D(200, 100) { name = "h" }, active = new Texture2D(200, 100) { name = "a" };
		btn.SetButton(normal, hover, active);
		// The rect gives only the position; the 200x100 size asserted below comes from the
		// texture.
		btn._rect = new Rect(100, 100, 0, 0);
		btn._anchor = TextAnchor.LowerLeft;
		go.SetActive(true);
		var tex = go.GetComponent<GUITexture>();
		RLib.Frame();
		Assert.Equal(new Rect(100, 100, 200, 100), tex.pixelInset);
		// (150, 150) lies inside the inset 100..300 by 100..200.
		RLib.Frame(RLib.T(150, 150, TouchPhase.Began));
		Assert.True(btn.push && btn.hold);
		Assert.Same(hover, tex.texture);
		RLib.Frame(RLib.T(150, 150, TouchPhase.Ended));
		Assert.True(btn.release);
		Assert.Same(active, tex.texture);
		RLib.Frame();
		Assert.False(btn.release);
		Assert.Same(normal, tex.texture);
		// A held button whose touch goes without an Ended phase is not released.
		RLib.Frame(RLib.T(150, 150, TouchPhase.Began));
		RLib.Frame();
		Assert.False(btn.release);
		Assert.Same(normal, tex.texture);
	}

	/// <summary>Layout in target pixels (left-bottom origin) onto the real screen: scale and letterbox offset, anchor, fixed aspect.</summary>
	[Theory]
	[InlineData(1136, 640, TextAnchor.LowerLeft, false, 10, 20, 64, 32, 10, 20)]
	[InlineData(2272, 1280, TextAnchor.LowerLeft, false, 20, 40, 128, 64, 20, 40)]
	[InlineData(1136, 852, TextAnchor.MiddleCenter, false, -22, 110, 64, 32, 10, 126)]
	[InlineData(1136, 640, TextAnchor.UpperRight, true, -118, -12, 128, 32, 10, 20)]
	public void GuiTextureAndTextAreLaidOutOnTheFittedScreen(int w, int h, TextAnchor anchor, bool fixAspect, float x, float y, float width, float height, float tx, float ty)
	{
		// Row 3: the 852 height letterboxes 640 with an offset of 106, and MiddleCenter moves the
		// rect back by half its size: x 10-32 = -22, y 20-16+106 = 110, text (10, 126). Row 4:
		// fixAspect keeps the texture's 4:1 at height 32, so width 128 and UpperRight gives x
		// 10-128 = -118, y 20-32 = -12.
		RLib.Boot(w, h);
		var go = new GameObject("Tex");
		go.SetActive(false);
		var t = go.AddComponent<rGUITexture>();
		t._texture = new Texture2D(256, 64);
		// With pixelPerfect off, the rect's 64x32 is used, not the texture's 256x64.
		t._pixelPerfect = false;
		t._rect = new Rect(10, 20, 64, 32);
		t._anchor = anchor;
		t.fixAspect = fixAspect;
		var text = go.AddComponent<rGUIText>();
		text._pos = new Vector2(10, 20);
		text._anchor = anchor;
		go.SetActive(true);
		RLib.Frame();
		Assert.Equal(new Rect(x, y, width, height), go.GetComponent<GUITexture>().pixelInset);
		Assert.Equal(new Vector2(tx, ty), go.GetComponent<GUIText>().pixelOffset);
		Assert.Equal(anchor, go.GetComponent<GUIText>().anchor);
	}

	/// <summary>
	/// Records the last data index given to each row; a repeat call for a row overwrites it.
	/// </summary>
	class Rows : IScrollListDataController
	{
		public readonly Dictionary<Transform, int> Data = new Dictionary<Transform, int>();
		public void SetListData(Transform row, int dataIndex) { Data[row] = dataIndex; }
	}

	/// <summary>A vertical list of 3 rows (y 0, -80, -160) over 10 entries, with a scrollbar, as a scene would hold it.</summary>
	static rScrollList MakeList(Rows rows)
	{
		// Three 70-unit rows over ten entries; the scrollbar knob spans -100..100 vertically.
		RLib.Boot();
		RLib.Cam();
		var go = new GameObject("List");
		go.SetActive(false);
		var list = go.AddComponent<rScrollList>();
		list._dispNum = 3;
		list._listNum = 10;
		list._clipArea = new Rect(0, -80, 400, 240);
		list._clipLayer = 1 << 8;
		for (int i = 0; i < 3; i++)
			RLib.Box<rButton>("List" + (i + 1), 0, -80 * i, 70, go.transform).SetButton(new Texture2D(), new Texture2D(), new Texture2D());
		list._scrollbar = MakeKnob<rScrollbar>(300, 0);
		list._scrollbar._min = -100;
		list._scrollbar._max = 100;
		list._scrollbar._direction = rScrollbar.Direction.Vertical;
		go.SetActive(true);
		// The controller is set after activation and before Reset, so Reset fills rows through it.
		list.controller = rows;
		list.Reset();
		return list;
	}

	/// <summary>
	/// KnobFollowsTheDrag finds the children named Point (a 40-unit button) and Bar (scaled 200) by
	/// name.
	/// </summary>
	static T MakeKnob<T>(float x, float y) where T : rIButton
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, y, 0);
		RLib.Box<rButton>("Point", 0, 0, 40, go.transform).SetButton(new Texture2D(), new Texture2D(), new Texture2D());
		var bar = new GameObject("Bar").AddComponent<rBillboard>();
		bar.transform.parent = go.transform;
		bar.transform.localScale = new Vector3(200, 200, 1);
		var knob = go.AddComponent<T>();
		go.SetActive(true);
		return knob;
	}

	/// <summary>A swipe inside the list: 4 moves of dy, lifted while still moving, then a second for the inertia to run out.</summary>
	static void Swipe(float y, float dy)
	{
		// x 568 is world x 0; with dy 30 the finger travels 150 pixels over five moves.
		RLib.Frame(RLib.T(568, y, TouchPhase.Began));
		for (int i = 1; i <= 4; i++) RLib.Frame(RLib.T(568, y + dy * i, TouchPhase.Moved, 0, dy));
		RLib.Frame(RLib.T(568, y + dy * 5, TouchPhase.Ended, 0, dy));
		for (int i = 0; i < 60; i++) RLib.Frame();
	}

	[Fact]
	public void ScrollListWrapsRowsWithDataAndCarriesInertiaToTheScrollbar()
	{
		var rows = new Rows();
		var list = MakeList(rows);
		Swipe(130, 30);
		// 3/8 is top over the last top, 8, that the next test reaches.
		Assert.Equal(3, list.top);
		for (int i = 0; i < 3; i++) Assert.Equal(list.top + i, rows.Data[list.rows[i]]);
		Assert.Equal(3f / 8f, list._scrollbar.value, 4);
		// A swipe selects no row.
		Assert.Equal(-1, list.selected);
	}

	[Fact]
	public void ScrollListStopsAtBothEndsOfTheData()
	{
		var list = MakeList(new Rows());
		for (int i = 0; i < 5; i++) Swipe(130, 30);
		Assert.Equal(8, list.top);
		// At top 8 the rows show entries 8 and 9; the third would be entry 10, past the data, so
		// it is hidden.
		Assert.False(list.rows[2].gameObject.activeSelf);
		Assert.Equal(0f, list.rows[0].localPosition.y, 3);
		for (int i = 0; i < 5; i++) Swipe(280, -30);
		Assert.Equal(0, list.top);
		Assert.Equal(-160f, list.rows[2].localPosition.y, 3);
	}

	/// <summary>The knob (at the bar's far end) follows a drag along its axis and is clamped at the ends; the value follows the knob.</summary>
	[Theory]
	[InlineData("bar", false, -50, 0.75f, 50f)]
	[InlineData("bar", true, -50, 0.75f, 50f)]
	[InlineData("bar", false, -400, 0f, -100f)]
	[InlineData("slider", false, -50, 0.75f, 50f)]
	public void KnobFollowsTheDrag(string kind, bool vertical, float drag, float value, float knob)
	{
		// value 1 puts the knob at max 100, i.e. screen (668, 320) horizontally or (568, 420)
		// vertically. A drag of -50 moves it to 50, value (50+100)/200 = 0.75; a drag of -400
		// clamps it at -100, value 0.
		RLib.Boot();
		RLib.Cam();
		rIButton c;
		if (kind == "bar")
		{
			var b = MakeKnob<rScrollbar>(0, 0);
			b._min = -100; b._max = 100;
			b._direction = vertical ? rScrollbar.Direction.Vertical : rScrollbar.Direction.Horizontal;
			b.value = 1f;
			c = b;
		}
		else
		{
			var sl = MakeKnob<rSlider>(0, 0);
			sl._min = -100; sl._max = 100;
			sl.value = 1f;
			c = sl;
		}
		Vector2 p = vertical ? new Vector2(568, 420) : new Vector2(668, 320), d = vertical ? new Vector2(0, drag) : new Vector2(drag, 0);
		RLib.Frame(RLib.T(p.x, p.y, TouchPhase.Began));
		RLib.Frame(RLib.T(p.x + d.x, p.y + d.y, TouchPhase.Moved, d.x, d.y));
		var point = c.transform.Find("Point").localPosition;
		Assert.Equal(knob, vertical ? point.y : point.x, 3);
		Assert.Equal(value, c is rScrollbar ? ((rScrollbar)c).value : ((rSlider)c).value, 4);
		if (c is rSlider) Assert.Equal(200f * value, c.transform.Find("Bar").localScale.x, 3);
	}

	/// <summary>The library example level, opened by the host: each piece prints its line for the README's taps and drags.</summary>
	[Fact]
	public void LibraryExampleLevelPrintsEachPiecesEvent()
	{
		// Console output is captured and restored in finally, even when an assertion inside fails.
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try
		{
			using (var game = new Game())
			{
				foreach (var c in new[] { "level LibraryExample", "wait 2", "tap 168 500", "tap 368 500", "tap 200 350", "tap 568 320", "drag 568 160 0 100", "drag 368 120 -100 0" })
					Host.Command(c);
				// Checked before the game is disposed.
				Assert.Empty(Debug.Exceptions);
			}
		}
		finally { Console.SetOut(console); }
		// Trim drops a trailing '\r' left by the split; only the lines of the asserted kinds are
		// kept.
		var events = log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("frame shown") || l.EndsWith("released") || l.EndsWith("selected") || l.Contains("value "));
		Assert.Equal(new[] { "frame shown: face.2", "frame shown: face.1", "ButtonA released", "ButtonB released", "GUIButton released", "row 0 selected", "scrollbar value 0.125", "slider value 0.5" }, events);
	}
}
