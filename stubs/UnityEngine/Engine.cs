// Stand-in for the Unity engine (UnityEngine): the player loop. The host calls Engine.Step()
// once a frame; it runs Start, Update, coroutines, LateUpdate, OnGUI, then the destroys and
// level loads of that frame, as Unity orders them. Rendering, audio output and physics
// simulation do nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal string Name;
		internal IEnumerator Root;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Wait;
		internal float WaitUntil;
		internal bool Done;
	}

	public static class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static string s_pendingLevel;
		static bool s_pendingAdditive;

		/// <summary>Fixed frame time the host runs with.</summary>
		public static float FrameTime = 1f / 60f;
		/// <summary>The host builds a level's root objects when Application.LoadLevel(Additive) names it.</summary>
		public static Action<string> LevelLoader;

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static IEnumerable<GameObject> AllObjects() { return s_objects.Where(g => !g._destroyed).ToList(); }
		internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null); }

		internal static IEnumerable<Object> FindAll(Type type)
		{
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
				return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components).Where(c => !c._destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled || !(c is MonoBehaviour))).Cast<Object>().ToList();
			if (type == typeof(GameObject)) return AllObjects().Where(g => g.activeInHierarchy).Cast<Object>().ToList();
			return Enumerable.Empty<Object>();
		}

		/// <summary>A type by name, looked for in the stand-ins and the assemblies built on them (the game's) before any other.</summary>
		internal static Type FindType(string name)
		{
			var own = typeof(Engine).Assembly;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == own || a.GetReferencedAssemblies().Any(r => r.Name == own.GetName().Name) ? 0 : 1))
			{
				Type t;
				try { t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name); } catch (ReflectionTypeLoadException) { continue; }
				if (t != null) return t;
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
				if (m != null) break;
			}
			s_methods[key] = m;
			return m;
		}

		/// <summary>Calls a message on a behaviour as Unity does: private methods included, IEnumerator results started as coroutines.</summary>
		internal static bool Invoke(Component c, string name, object arg, bool withArg)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg };
			if (ps.Length > 1) return false;
			object r;
			try { r = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
			return true;
		}

		/// <summary>Sends a message to every live behaviour (host events such as OnApplicationPause).</summary>
		public static void Broadcast(string name, object arg)
		{
			foreach (var b in s_behaviours.ToArray()) if (!b._destroyed && b._go.activeInHierarchy) Invoke(b, name, arg, true);
		}

		internal static void Added(Component c)
		{
			if (c is Animation) ((Animation)c).Added();
			var b = c as MonoBehaviour;
			if (b == null) return;
			s_behaviours.Add(b);
			if (c.gameObject.activeInHierarchy) Awake(b);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b._awoken) return;
			b._awoken = true;
			Invoke(b, "Awake", null, false);
			if (b._enabled && !b._destroyed && b._go.activeInHierarchy) Invoke(b, "OnEnable", null, false);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive || go._asset) return;
			foreach (var t in go.transform.GetComponentsInChildren<Transform>(true))
			{
				bool below = true;
				for (var p = t; p != go.transform; p = p.parent) below &= p.gameObject._active;
				if (!below) continue;
				foreach (var b in t.gameObject._components.OfType<MonoBehaviour>().ToArray())
				{
					if (now)
					{
						if (!b._awoken) Awake(b);
						else if (b._enabled) Invoke(b, "OnEnable", null, false);
					}
					else
					{
						StopCoroutines(b, x => true);
						if (b._awoken && b._enabled) Invoke(b, "OnDisable", null, false);
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { Owner = owner, Name = name, Root = routine };
			if (routine == null) { co.Done = true; return co; }
			co.Stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (var c in s_coroutines.Where(c => c.Owner == (object)owner && !c.Done && match(c)).ToList()) c.Done = true;
		}

		static bool Ready(Coroutine co)
		{
			var w = co.Wait;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= co.WaitUntil;
			if (w is Coroutine) return ((Coroutine)w).Done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void Advance(Coroutine co)
		{
			while (!co.Done)
			{
				if (co.Owner._destroyed) { co.Done = true; return; }
				var e = co.Stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.Done = true; return; }
				if (!more)
				{
					co.Stack.Pop();
					if (co.Stack.Count == 0) { co.Done = true; return; }
					continue;
				}
				var y = e.Current;
				if (y is IEnumerator) { co.Stack.Push((IEnumerator)y); continue; }
				co.Wait = y;
				if (y is WaitForSeconds) co.WaitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f) t = 0f;
			s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (var ch in go.transform._children.ToArray()) DestroyNow(ch.gameObject);
				bool active = go.activeInHierarchy;
				foreach (var c in go._components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b != null && active && b._awoken && b._enabled) Invoke(b, "OnDisable", null, false);
					DestroyComponent(c);
				}
				go._destroyed = true;
				if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
				s_objects.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				var b = comp as MonoBehaviour;
				if (b != null && b._go.activeInHierarchy && b._awoken && b._enabled) Invoke(b, "OnDisable", null, false);
				DestroyComponent(comp);
				comp._go._components.Remove(comp);
				return;
			}
			obj._destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b, x => true);
				if (b._awoken) Invoke(b, "OnDestroy", null, false);
				s_behaviours.Remove(b);
			}
			c._destroyed = true;
		}

		/// <summary>Clones an object tree (a GameObject or a component's GameObject), copying components' fields.</summary>
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original is ScriptableObject || !(original is GameObject || original is Component))
			{
				var copy = (Object)CopyFields(original, (Object)Activator.CreateInstance(original.GetType(), true));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var clone = CloneTree(src, null, map);
			clone.name = src.name + "(Clone)";
			if (pos.HasValue) clone.transform.position = pos.Value;
			if (rot.HasValue) clone.transform.rotation = rot.Value;
			foreach (var kv in map.ToList())
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			// Awake/OnEnable once the whole tree exists, as Unity does.
			clone._active = false;
			foreach (var c in map.Values.OfType<MonoBehaviour>()) s_behaviours.Add(c);
			clone._active = src._active;
			if (clone.activeInHierarchy) ActiveChanged(clone, false);
			if (original is Component) return (Object)map[original];
			return clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go._active = src._active;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) { go.transform.SetParent(parent, false); }
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc._go = go;
				go._components.Add(nc);
				map[c] = nc;
			}
			foreach (var ch in src.transform._children) CloneTree(ch.gameObject, go.transform, map);
			return go;
		}

		/// <summary>
		/// Every instance field is copied, private and non-serialized ones included, while Unity's
		/// Instantiate copies only serialized fields and leaves the rest at their initial values.
		/// </summary>
		static object CopyFields(object from, object to, Dictionary<object, object> map = null)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType.Assembly == typeof(Engine).Assembly && f.DeclaringType.Namespace == "UnityEngine" && (f.Name.StartsWith("_go") || f.Name.StartsWith("_awoken") || f.Name.StartsWith("_started") || f.Name == "_destroyed")) continue;
					var v = f.GetValue(from);
					object mapped;
					if (v != null && map != null && map.TryGetValue(v, out mapped)) v = mapped;
					f.SetValue(to, v);
				}
			return to;
		}

		internal static void RequestLevel(string name, bool additive)
		{
			s_pendingLevel = name;
			s_pendingAdditive = additive;
			Application.isLoadingLevel = true;
		}

		static void LoadPendingLevel()
		{
			string name = s_pendingLevel;
			bool additive = s_pendingAdditive;
			s_pendingLevel = null;
			if (!additive)
			{
				foreach (var root in Roots().Where(r => !r._keep).ToList()) DestroyNow(root);
				Application._loadedLevelName = name;
			}
			if (LevelLoader != null) LevelLoader(name);
			Application.isLoadingLevel = false;
			if (!additive) Broadcast("OnLevelWasLoaded", Application.loadedLevel);
		}

		/// <summary>Loads the first level at once (as the player does at launch).</summary>
		public static void LoadFirstLevel(string name)
		{
			Application._loadedLevelName = name;
			if (LevelLoader != null) LevelLoader(name);
		}

		/// <summary>Runs one frame with the fixed delta time.</summary>
		public static void Step()
		{
			WWW.WaitPending();
			// Time.deltaTime comes out as FrameTime on every frame in this stub, unlike Unity,
			// which measures how long each frame really took.
			Time.Advance(FrameTime);
			Input.BeginFrame();
			foreach (var b in s_behaviours.ToArray())
				if (!b._destroyed && !b._started && b._awoken && b._enabled && b._go.activeInHierarchy)
				{
					b._started = true;
					Invoke(b, "Start", null, false);
				}
			// Physics and FixedUpdate run exactly once per frame here; Unity runs them on its own
			// fixed timestep, so zero, one or several times in a frame.
			Physics.Step();
			Each("FixedUpdate");
			Each("Update");
			foreach (var co in s_coroutines.ToArray())
			{
				if (co.Done) continue;
				if (co.Owner._destroyed || !co.Owner._go.activeInHierarchy) { co.Done = true; continue; }
				if (co.Wait is WaitForEndOfFrame) continue;
				if (Ready(co)) { co.Wait = null; Advance(co); }
			}
			Each("LateUpdate");
			// Animations are sampled after LateUpdate in this stub, whereas Unity evaluates them
			// before LateUpdate.
			Animation.StepAll(Time.deltaTime);
			Visibility();
			GUI.BeginPass();
			// OnGUI is called once per frame here; Unity calls it at least once a frame and again
			// for each GUI event, such as layout, repaint and input.
			Each("OnGUI");
			GUI.EndPass();
			foreach (var co in s_coroutines.ToArray())
				if (!co.Done && co.Wait is WaitForEndOfFrame) { co.Wait = null; Advance(co); }
			s_coroutines.RemoveAll(c => c.Done);
			foreach (var kv in s_destroy.ToArray())
				if (kv.Value <= Time.time)
				{
					s_destroy.Remove(kv);
					if (!kv.Key._destroyed) DestroyNow(kv.Key);
				}
			if (s_pendingLevel != null) LoadPendingLevel();
			Input.EndFrame();
		}

		/// <summary>OnBecameVisible / OnBecameInvisible to a renderer's object when it comes into or leaves sight:
		/// isVisible (enabled and active) while some camera is on; no culling.</summary>
		static HashSet<Renderer> s_visible = new HashSet<Renderer>();
		static void Visibility()
		{
			bool camera = FindAll(typeof(Camera)).Any();
			var now = new HashSet<Renderer>(AllObjects().SelectMany(g => g._components).OfType<Renderer>().Where(r => camera && !r._destroyed && r.isVisible));
			foreach (var r in now.Where(r => !s_visible.Contains(r)).ToList()) r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
			foreach (var r in s_visible.Where(r => !now.Contains(r) && !r._destroyed).ToList()) r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			s_visible = now;
		}

		static void Each(string message)
		{
			foreach (var b in s_behaviours.ToArray())
				if (!b._destroyed && b._started && b._enabled && b._go.activeInHierarchy) Invoke(b, message, null, false);
		}

		/// <summary>Destroys every object and forgets all state (for a fresh start in one process).</summary>
		public static void Reset()
		{
			// Again while OnDestroy handlers make new objects (an instance getter called there), so none outlives the reset.
			for (int pass = 0; pass < 8 && Roots().Any(); pass++)
				foreach (var r in Roots().ToList()) DestroyNow(r);
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_destroy.Clear(); s_visible.Clear();
			s_pendingLevel = null;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.DeleteAll();
			Debug.Exceptions.Clear();
		}
	}
}
