/*
 * Exercises the rLib core library through its public calls. Each test builds its own objects and
 * checks what can be seen from outside: scene logs, turned vectors, eased values, draw order, task
 * order and viewport rects. Small helper classes (Scene, Factory, Drawn, Stage, Actor, Ticker)
 * record each call the library makes on them into a shared list. The tests then compare that list
 * with the sequence they expect.
 */
#define USE_PERFORMANCE_METER // the meter's calls are compiled only where this is defined
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

public class RLibCoreTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for every test and disposes it afterwards, so this reset runs
	/// after each test and keeps one test's engine state out of the next.
	/// </summary>
	public void Dispose() { Engine.Reset(); }

	/// <summary>
	/// Logs each Load, with its data, and each Unload. Backup returns "state" plus the scene
	/// number, so the log shows whether the manager hands that value back to Load on return.
	/// </summary>
	class Scene : rIScene
	{
		readonly int _no;
		readonly List<string> _log;
		public Scene(int no, List<string> log) { _no = no; _log = log; }
		public bool Load(object data) { _log.Add(_no + " load " + data); return true; }
		public bool Unload() { _log.Add(_no + " unload"); return true; }
		public object Backup() { return "state" + _no; }
		public bool Pause() { return true; }
		public bool Restart() { return true; }
		public bool UpdateScene(float deltaTime) { return true; }
	}

	/// <summary>
	/// Every scene it creates writes to the one Log, so the order of calls across scenes can be
	/// checked.
	/// </summary>
	class Factory : rISceneFactory
	{
		public readonly List<string> Log = new List<string>();
		public rIScene Create(int no) { return new Scene(no, Log); }
	}

	[Fact]
	public void SceneCallAndReturnRestoresTheCallerFromItsBackup()
	{
		var f = new Factory();
		var m = new rSceneManager { SceneFactory = f };
		m.JumpScene(1);
		m.CallScene(2);
		Assert.True(m.ReturnScene());
		// The callee loads before the caller unloads. On return the caller reloads with its Backup
		// value before the callee unloads. Null data prints as nothing after "load ".
		Assert.Equal(new[] { "1 load ", "2 load ", "1 unload", "1 load state1", "2 unload" }, f.Log);
		Assert.Equal(1, m.CurrentSceneNo);
		Assert.Equal(2, m.PrevSceneNo);
		Assert.False(m.hasReturnScene);
	}

	[Fact]
	public void SceneStackPopsAndClears()
	{
		var m = new rSceneManager { SceneFactory = new Factory() };
		m.JumpScene(1);
		m.CallScene(2);
		m.CallScene(3);
		// After 1, call 2, call 3, the scene returned to next is 2.
		Assert.Equal(2, m.GetReturnSceneNo());
		// The first pop succeeds; the second pop and the return that follows both report false.
		Assert.True(m.PopScene());
		Assert.False(m.PopScene());
		Assert.False(m.ReturnScene());
		m.CallScene(4);
		m.Clear();
		Assert.Equal(0, m.sceneStackNum);
		// A manager with no factory still returns true from JumpScene, but no scene becomes
		// current, and an empty stack gives -1 as its return number.
		var none = new rSceneManager();
		Assert.True(none.JumpScene(1));
		Assert.Equal(-1, none.CurrentSceneNo);
		Assert.Equal(-1, none.GetReturnSceneNo());
	}

	static void Near(rVector3 a, float x, float y, float z)
	{
		// Each component is compared to four decimal places.
		Assert.Equal(x, a.X, 4);
		Assert.Equal(y, a.Y, 4);
		Assert.Equal(z, a.Z, 4);
	}

	[Fact]
	public void QuaternionRotatesAndAgreesWithItsMatrix()
	{
		// A quarter turn about z carries the x axis onto the y axis. Slerp halfway gives 45
		// degrees, which is (√0.5, √0.5, 0).
		var q = rQuaternion.RotationAxis(new rVector3(0, 0, 1), Mathf.PI / 2);
		Near(q.Transform(new rVector3(1, 0, 0)), 0, 1, 0);
		Near(rQuaternion.Identity.Slerp(q, 0.5f).Transform(new rVector3(1, 0, 0)), Mathf.Sqrt(0.5f), Mathf.Sqrt(0.5f), 0);
		Assert.True(rQuaternion.FromMatrix4(q.ToMatrix4()).Equals(q, 1e-5f));
		var p = rQuaternion.RotationAxis(new rVector3(1, 0, 0), 0.7f);
		var both = p.Multiply(q).ToMatrix4();
		// The matrix of p.Multiply(q) must equal q's matrix times p's matrix. Only the 3×3
		// rotation part is compared, within FloatNear's tolerance.
		var product = q.ToMatrix4() * p.ToMatrix4();
		Assert.Equal(new[] { both.M11, both.M12, both.M13, both.M21, both.M22, both.M23, both.M31, both.M32, both.M33 }, new[] { product.M11, product.M12, product.M13, product.M21, product.M22, product.M23, product.M31, product.M32, product.M33 }, new FloatNear());
		var id = rMatrix4.Identity * both;
		Assert.Equal(both.M23, id.M23);
		// The angle between the quarter turn and the identity is π/2.
		Assert.Equal(Mathf.PI / 2, q.Angle(rQuaternion.Identity), 4);
	}

	class FloatNear : IEqualityComparer<float>
	{
		/// <summary>
		/// Equal within 1e-5. The constant hash sends every value to one bucket, so Equals alone
		/// decides.
		/// </summary>
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-5f; }
		public int GetHashCode(float f) { return 0; }
	}

	/// <summary>rRect is inclusive on every edge, rRecti half-open; anchors move a rect by its size; the helpers clamp and pick.</summary>
	[Fact]
	public void RectsVectorsAnchorsAndMathFollowTheirRules()
	{
		// x 1, y 2, width 3, height 4, so (4, 6) is the far corner and still counts as inside.
		var r = new rRect(1, 2, 3, 4);
		Assert.True(r.Contains(new rVector2(4, 6)));
		Assert.False(r.Contains(new rVector2(4.01f, 6)));
		// Multiplying by (2, 3) scales both the position and the size.
		Assert.Equal("(2, 6, 6, 12)", (r * new rVector2(2, 3)).ToString());
		Assert.Equal(r.ToString(), ((rRect)(Rect)r).ToString());
		// Columns 2 to 4 are inside and 5 is not.
		var ri = new rRecti(2, 2, 3, 3);
		Assert.True(ri.Contains(new rVector2i(4, 2)));
		Assert.False(ri.IsInside(5, 2));
		// (3, 4) + (1, 1) = (4, 5) = (8, 10) / 2.
		Assert.True(new rVector2i(3, 4) + rVector2i.One == new rVector2i(8, 10) / 2);
		// Moving the anchor from upper left to lower right shifts the rect by its size: (1+3,
		// 2+4).
		Assert.Equal("(4, 6, 3, 4)", rAnchor.AnchorPos(r, rAnchor.At.UpperLeft, rAnchor.At.LowerRight).ToString());
		// Going from middle right to middle left takes the width 3 off x: 1 − 3 = −2.
		Assert.Equal(-2f, rAnchor.AnchorPos(new rVector2(1, 0), 3, 4, rAnchor.At.MiddleRight, rAnchor.At.MiddleLeft).x);
		Assert.Equal(5, rMath.Clamp(9, 0, 5));
		Assert.Equal("c", rMath.Max("a", "c", "b"));
		Assert.Equal(-1f, rMath.Min(2f, -1f, 0f));
	}

	/// <summary>An anchored grid puts the anchor point of the whole grid at the origin.</summary>
	[Theory]
	[InlineData(rAnchor.At.UpperLeft, 0, -1)]
	[InlineData(rAnchor.At.MiddleCenter, -1, -0.5f)]
	[InlineData(rAnchor.At.LowerRight, -2, 0)]
	public void MeshGridIsPlacedByItsAnchor(rAnchor.At anchor, float minX, float minY)
	{
		var mesh = rMesh.CreateMesh(2, 1, 2, 2, anchor);
		// Sixteen vertices and 24 indices match four vertices and six indices for each cell of a
		// 2×2 grid.
		Assert.Equal(16, mesh.vertexCount);
		Assert.Equal(24, mesh.triangles.Length);
		// The grid is 2 wide and 1 high. Upper left hangs it right and down from the origin,
		// middle centre centres it, and lower right puts it left and up.
		Assert.Equal(minX, mesh.vertices.Min(v => v.x), 4);
		Assert.Equal(minY, mesh.vertices.Min(v => v.y), 4);
		Assert.Equal(minX + 2, mesh.vertices.Max(v => v.x), 4);
		Assert.Equal(minY + 1, mesh.vertices.Max(v => v.y), 4);
		Assert.Equal(1f, mesh.uv.Max(u => u.y), 4);
	}

	[Fact]
	public void EasingMovesFromStartToEndOverItsTime()
	{
		var e = new rEasing(EasingType.QuadraticOut);
		// Over 2 s from 10 to 20, one second is ratio 0.5. QuadraticOut gives 1 − 0.5² = 0.75, so
		// the value is 17.5.
		e.Set(2f, 10f, 20f);
		e.Start();
		float v;
		Assert.True(e.Add(1f, out v));
		Assert.Equal(17.5f, v, 4);
		// Another 1.5 s goes past the 2 s, so Add returns false and the value stops at the end,
		// 20.
		Assert.False(e.Add(1.5f, out v));
		Assert.Equal(20f, v, 4);
		Assert.False(e.IsExecuting);
	}

	[Fact]
	public void EveryEasingTypeStartsAtStartAndEndsAtEnd()
	{
		foreach (EasingType t in Enum.GetValues(typeof(EasingType)))
		{
			Assert.Equal(10f, rEasing.Ease(t, 10, 20, 0), 4);
			Assert.Equal(20f, rEasing.Ease(t, 10, 20, 1), 4);
		}
	}

	/// <summary>Each curve's value a quarter of the way (three quarters for OverShoot), from 0 to 1.</summary>
	[Theory]
	[InlineData(EasingType.Step, 0f)]
	[InlineData(EasingType.Linear, 0.25f)]
	[InlineData(EasingType.SineIn, 0.0761205f)]
	[InlineData(EasingType.SineOut, 0.3826834f)]
	[InlineData(EasingType.SineInOut, 0.1464466f)]
	[InlineData(EasingType.QuadraticIn, 0.0625f)]
	[InlineData(EasingType.QuadraticOut, 0.4375f)]
	[InlineData(EasingType.QuadraticInOut, 0.125f)]
	[InlineData(EasingType.CubicIn, 0.015625f)]
	[InlineData(EasingType.CubicOut, 0.578125f)]
	[InlineData(EasingType.CubicInOut, 0.0625f)]
	[InlineData(EasingType.QuarticIn, 0.00390625f)]
	[InlineData(EasingType.QuarticOut, 0.68359375f)]
	[InlineData(EasingType.QuarticInOut, 0.03125f)]
	[InlineData(EasingType.QuinticIn, 0.0009765625f)]
	[InlineData(EasingType.QuinticOut, 0.7626953f)]
	[InlineData(EasingType.QuinticInOut, 0.015625f)]
	[InlineData(EasingType.ExpoIn, 0.0055243f)]
	[InlineData(EasingType.ExpoOut, 0.8232233f)]
	[InlineData(EasingType.ExpoInOut, 0.015625f)]
	[InlineData(EasingType.CircleIn, 0.0317542f)]
	[InlineData(EasingType.CircleOut, 0.6614378f)]
	[InlineData(EasingType.CircleInOut, 0.0669873f)]
	[InlineData(EasingType.UnderShoot, -0.0641366f)]
	[InlineData(EasingType.OverShoot, 1.0641366f)]
	[InlineData(EasingType.Bounce, 0.4726563f)]
	[InlineData(EasingType.FlipBoard, 0.9116117f)]
	public void EachEasingTypeGivesItsCurve(EasingType type, float expected)
	{
		// For example, QuadraticOut at 0.25 gives 1 − 0.75² = 0.4375, and SineIn gives 1 −
		// cos(π/8) ≈ 0.0761.
		float ratio = type == EasingType.OverShoot ? 0.75f : 0.25f;
		Assert.Equal(expected, rEasing.Ease(type, 0, 1, ratio), 4);
	}

	/// <summary>EaseInOut runs each curve over its half of the ratio and of the range, as the InOut types do.</summary>
	[Fact]
	public void EaseInOutJoinsTheTwoCurvesAtTheMiddle()
	{
		// The ratios 0.49 and 0.51 sit on either side of the join, so a jump at the middle would
		// fail the check.
		foreach (var r in new[] { 0.25f, 0.49f, 0.51f, 0.75f })
			Assert.Equal(rEasing.Ease(EasingType.QuadraticInOut, 0, 100, r), rEasing.EaseInOut(EasingType.QuadraticIn, EasingType.QuadraticOut, 0, 100, r), 3);
	}

	/// <summary>Chained easings run one after another, the leftover of each step going into the next, and the chain loops.</summary>
	[Fact]
	public void ChainedEasingsCarryTheLeftoverTime()
	{
		var e = new rEasing(EasingType.Linear);
		// 0→10, then the chained 10→20 and 20→30, each taking 1 s.
		e.Set(1f, 0f, 10f, 2);
		foreach (var to in new[] { 20f, 30f })
		{
			var c = new rEasing(EasingType.Linear);
			c.Set(1f, to - 10f, to);
			e.AddEasing(c);
		}
		e.Start();
		float v;
		// 2.5 s runs through the first two and half of the third: 20 + 5 = 25.
		Assert.True(e.Add(2.5f, out v));
		Assert.Equal(25f, v, 4);
		// The next 0.5 s ends the third and the chain loops; the last 0.5 s lands halfway through
		// the first: 5.
		Assert.True(e.Add(1f, out v));
		Assert.Equal(5f, v, 4);
		// 3.5 s plus 2.5 s reaches the end of a second 3 s pass. With the 2 given to Set, Add
		// reports false here.
		Assert.False(e.Add(2.5f, out v));
	}

	[Fact]
	public void RandomRestoresAPositionFromSeedAndCount()
	{
		var r = new rRandom(1234);
		r.Next();
		r.Next(1, 6);
		r.Choice(1, 2, 3);
		r.NextFloat();
		// Four draws were taken, so a generator rebuilt from Seed and Number continues with the
		// same values.
		var again = new rRandom(r.Seed, r.Number);
		Assert.Equal(4, r.Number);
		Assert.Equal(r.Next(0, 1000), again.Next(0, 1000));
		Assert.Equal(r.NextDouble(), again.NextDouble());
	}

	/// <summary>Next(min, max) includes max; Choice picks by weight and never a zero weight.</summary>
	[Fact]
	public void RandomRangeIncludesMaxAndChoiceFollowsTheOdds()
	{
		var r = new rRandom(7);
		var seen = new HashSet<int>();
		var picks = new int[3];
		// Choice gets weights 1, 0 and 3 for indexes 0, 1 and 2.
		for (int i = 0; i < 2000; i++) { seen.Add(r.Next(1, 3)); picks[r.Choice(1, 0, 3)]++; }
		Assert.Equal(new[] { 1, 2, 3 }, seen.OrderBy(x => x));
		Assert.Equal(0, picks[1]);
		// Index 2 should come up about three times as often as index 0, within 2.5 to 3.5 over
		// 2000 draws.
		Assert.InRange(picks[2] / (float)picks[0], 2.5f, 3.5f);
	}

	class Drawn : rIRenderer
	{
		readonly string _name;
		readonly List<string> _log;
		public Drawn(string name, List<string> log) { _name = name; _log = log; }
		public void Render() { var m = rGraphics.I.Matrix; _log.Add(_name + (rGraphics.I.Camera != null ? "@cam" : "") + (m.M41 != 0 ? " x" + m.M41 : "")); }
		public void Dispose() { _log.Add(_name + " disposed"); }
	}

	class Stage : rRenderStage
	{
		readonly List<string> _log;
		public Stage(List<string> log) : base("stage") { _log = log; }
		protected override void RenderThis() { _log.Add("stage"); }
	}

	/// <summary>Children draw by priority (equal ones in order), a stage draws itself after its negative children under its matrix and camera, and all is restored after.</summary>
	[Fact]
	public void RenderLayersAndStagesDrawByPriority()
	{
		var log = new List<string>();
		var root = new rRenderLayer("root");
		var stage = new Stage(log) { Camera = new rCamera(null) };
		stage.Matrix.M41 = 5;
		stage.Regist(new Drawn("s1", log), 1);
		stage.Regist(new Drawn("s-1", log), -1);
		root.Regist(new Drawn("b", log), 3, "t");
		root.Regist(new Drawn("a", log), 1, null);
		root.Regist(new Drawn("c", log), 3, null);
		root.Regist(stage, 2, null);
		root.Render();
		// Priority 1 draws first, then the stage at 2, then b and c, both at 3, in the order they
		// were registered. Inside the stage, the child at −1 comes before the stage's own drawing
		// and the child at 1 after it, both under the stage's camera and x offset of 5.
		Assert.Equal(new[] { "a", "s-1@cam x5", "stage", "s1@cam x5", "b", "c" }, log);
		// Once the stage is done, the graphics camera and matrix are back as they were.
		Assert.Null(rGraphics.I.Camera);
		Assert.Equal(0f, rGraphics.I.Matrix.M41);
		log.Clear();
		// Removing the tag "t" takes out b. The hidden stage skips itself and its children.
		root.Remove("t");
		stage.IsVisible = false;
		root.Render();
		Assert.Equal(new[] { "a", "c" }, log);
		root.Dispose();
		// Dispose reaches every child, and a stage's children go in its priority order. Stage
		// itself logs nothing on dispose.
		Assert.Equal(new[] { "a", "c", "a disposed", "s-1 disposed", "s1 disposed", "c disposed" }, log);
	}

	/// <summary>
	/// As its own call that is never inlined, the containers live only in this frame, so they can't
	/// be reached once it returns and the collector can take them.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void DropContainers(List<string> log)
	{
		new rRenderLayer("dropped").Regist(new Drawn("layer child", log), 0, null);
		new Stage(log).Regist(new Drawn("stage child", log), 0);
	}

	/// <summary>A layer or stage that is only collected leaves its children, which others may still use, undisposed.</summary>
	[Fact]
	public void CollectedLayersAndStagesLeaveTheirChildrenAlone()
	{
		var log = new List<string>();
		DropContainers(log);
		// Waiting for pending finalizers lets any finalizer run before the log is checked.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Assert.Empty(log);
	}

	class Actor : rIActor
	{
		public float Total;
		public void Update(float deltaTime) { Total += deltaTime; }
	}

	[Fact]
	public void ActorManagerUpdatesRegisteredActors()
	{
		var m = new rActorManager();
		Actor a = new Actor(), b = new Actor();
		m.Regist(a, 0);
		m.Regist(b, 0);
		m.Update(1f);
		m.Remove(a);
		m.Update(2f);
		m.Remove(b);
		m.Update(4f);
		// a only gets the first 1 s; b gets 1 + 2. After both are removed, the 4 s update reaches
		// neither.
		Assert.Equal(new[] { 1f, 3f }, new[] { a.Total, b.Total });
	}

	/// <summary>Tasks run on the worker lowest priority first; one that throws doesn't block the rest; DestroyInstance, or a new instance for the old one, ends the worker.</summary>
	[Fact]
	public void SimpleTaskRunsByPriorityOnItsWorkerUntilDestroyed()
	{
		rSimpleTask.CreateInstance();
		var old = rSimpleTask.I;
		// The second instance replaces the first. The last step of the test shows the old one's
		// worker no longer runs tasks.
		rSimpleTask.CreateInstance();
		var t = rSimpleTask.I;
		var gate = new ManualResetEventSlim();
		var order = new List<string>();
		// This task blocks the worker on the gate, so the next three are queued before any of them
		// can run. They are then taken by priority.
		t.Regist(50, () => gate.Wait(2000));
		t.Regist(rSimpleTask.USER_PRIORITY, () => { lock (order) order.Add("user"); });
		t.Regist(rSimpleTask.SYSTEM_PRIORITY, () => { lock (order) order.Add("system"); return 0; });
		t.Regist(rSimpleTask.SYSTEM_PRIORITY, () => { throw new InvalidOperationException(); });
		gate.Set();
		// Polls for up to about 2 s until both entries arrive. The task that throws between them
		// does not stop the user task.
		for (int i = 0; i < 100 && order.Count < 2; i++) Thread.Sleep(20);
		lock (order) Assert.Equal(new[] { "system", "user" }, order);
		rSimpleTask.DestroyInstance();
		// Gives the worker time to stop before tasks are registered on the destroyed instance and
		// the old one.
		Thread.Sleep(150);
		bool ran = false;
		t.Regist(0, () => ran = true);
		old.Regist(0, () => ran = true);
		Thread.Sleep(300);
		Assert.False(ran);
	}

	[Fact]
	public void PerformanceMeterShowsTheTimeBetweenStartAndEnd()
	{
		Engine.Reset();
		var m = new GameObject("Meter").AddComponent<rPerformanceMeter>();
		m.Add("work");
		m.Add("parts");
		m.Start("work");
		Thread.Sleep(45);
		m.End("work");
		// Two Resume/End pairs on "parts" give the "(2times)" that the shown text must carry.
		for (int i = 0; i < 2; i++) { m.Resume("parts"); m.End("parts"); }
		Engine.Step();
		var text = GUI.Shown.Single(s => s.Contains("work"));
		// The milliseconds sit between ':' and "ms" and are parsed with the invariant culture, so
		// the decimal point reads the same under any locale.
		float ms = float.Parse(text.Substring(text.IndexOf(':') + 1, text.IndexOf("ms") - text.IndexOf(':') - 1), System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(ms, 12f, 100f);
		Assert.Contains("(2times)", text);
	}

	/// <summary>A camera's viewport is placed in the letterbox of the target size; FitResolution adds the fit and a backdrop camera.</summary>
	[Theory]
	[InlineData(1136, 640, 0f, 0f, 1f, 1f)]
	[InlineData(2272, 1280, 0.25f, 0.25f, 0.5f, 0.5f)]
	[InlineData(1136, 852, 0.25f, 0.3122066f, 0.5f, 0.3755869f)]
	[InlineData(1420, 640, 0.3f, 0.25f, 0.4f, 0.5f)]
	public void ResolutionFitPlacesTheViewportInTheLetterbox(int w, int h, float x, float y, float width, float height)
	{
		RLib.Boot(w, h);
		var cam = new GameObject("Cam").AddComponent<Camera>();
		// Every screen but the exact target uses a half-size camera rect centred in the view, to
		// check how a partial rect maps into the fit.
		if (w != 1136 || h != 640) cam.rect = new Rect(0.25f, 0.25f, 0.5f, 0.5f);
		var back = new GameObject("Back");
		rResolutionFit.FitResolution(new[] { new rCamera(cam) }, back, Color.black);
		RLib.Frame();
		var r = cam.rect;
		Assert.Equal(new[] { x, y, width, height }, new[] { r.x, r.y, r.width, r.height }, new FloatNear());
		// The fit in pixels: the target scaled to the screen and centred; a target point lands inside it.
		var fit = cam.GetComponent<rResolutionFit>();
		// Take 1420×640: s = min(1.25, 1) = 1 and fx = (1420 − 1136) / 2 = 142. The viewport x is
		// then (142 + 0.25·1136) / 1420 = 0.3.
		float s = Mathf.Min(w / 1136f, h / 640f), fx = (w - 1136 * s) / 2, fy = (h - 640 * s) / 2;
		var p = fit.ConvertTargetToReal(new rVector2(10, 20));
		// Target point (10, 20) on 1420×640 gives x = 142 + 10·1136/1420 = 150.
		var want = new[] { fx, fy, 1136 * s, 640 * s, fx + 10 * 1136 * s / w, fy + 20 * 640 * s / h };
		var got = new[] { fit.Rect.x, fit.Rect.y, fit.Rect.width, fit.Rect.height, p.x, p.y };
		for (int i = 0; i < want.Length; i++) Assert.Equal(want[i], got[i], 2);
		Assert.Equal(new Rect(0, 0, 1, 1), back.camera.rect);
		// The backdrop camera covers the whole screen and draws no layers.
		Assert.Equal(0, back.camera.cullingMask);
	}

	class Ticker : MonoBehaviour
	{
		public readonly List<int> Ticks = new List<int>();
		/// <summary>
		/// Adds i, then waits a frame, stepping i by step forever.
		/// </summary>
		public IEnumerator Tick(int step) { for (int i = 0; ; i += step) { Ticks.Add(i); yield return null; } }
	}

	[Fact]
	public void UnityUtilityRunsNamedCoroutinesAndWalksTheHierarchy()
	{
		RLib.Boot();
		var host = new GameObject("Host").AddComponent<Ticker>();
		// Unity runs a coroutine up to its first yield when it starts, so 0 is added at once and
		// the frame adds 2.
		rUnityUtility.StartCoroutine(new rUnityUtility.UnityThread<int>(host.Tick), 2);
		RLib.Frame();
		// A new delegate for the same target and method compares equal, so it stops the running
		// coroutine and the next frame adds nothing.
		rUnityUtility.StopCoroutine(new rUnityUtility.UnityThread<int>(host.Tick));
		RLib.Frame();
		Assert.Equal(new[] { 0, 2 }, host.Ticks);
		var a = rUnityUtility.CreateGameObject("A", host.transform);
		var b = rUnityUtility.CreateGameObject("B", a.transform);
		b.transform.localPosition = new Vector3(1, 2, 3);
		Assert.Same(b.transform, rUnityUtility.FindRecursively(host.transform, "B"));
		rUnityUtility.SetLayerRecursively(a, "Car");
		Assert.Equal(LayerMask.NameToLayer("Car"), b.layer);
		// A and the host both sit at the origin, so keeping B's world place leaves (1, 2, 3) as
		// its local position.
		rUnityUtility.SetParentKeepTransform(b.transform, host.transform);
		Assert.Equal(new Vector3(1, 2, 3), b.transform.localPosition);
		Assert.Same(host, rUnityUtility.GetComponentInParent<Ticker>(b));
		var d = new Drawn("d", new List<string>());
		// The helper disposes the renderer and clears the caller's reference.
		rUtility.SafeDestroy(ref d);
		Assert.Null(d);
	}

	/// <summary>A match below the root is found once; the variadic starter hands the routine its first value, or the default for none.</summary>
	[Fact]
	public void UnityUtilityFindsEachMatchOnceAndStartsWithAnyNumberOfValues()
	{
		RLib.Boot();
		var root = new GameObject("Root");
		var a = rUnityUtility.CreateGameObject("A", root.transform).AddComponent<Ticker>();
		var b = rUnityUtility.CreateGameObject("B", a.transform).AddComponent<Ticker>();
		// The root itself has no Ticker, so only A and B come back, each once.
		Assert.Equal(new[] { a, b }, rUnityUtility.GetComponentsInChildrenRecursively<Ticker>(root.transform));
		rUnityUtility.StartCoroutine(new rUnityUtility.UnityThread<int>(a.Tick));
		// Started with no values, A steps by 0; B takes 3, the first of its values.
		rUnityUtility.StartCoroutine(new rUnityUtility.UnityThread<int>(b.Tick), 3, 4);
		RLib.Frame();
		Assert.Equal(new[] { 0, 0 }, a.Ticks);
		Assert.Equal(new[] { 0, 3 }, b.Ticks);
	}
}
