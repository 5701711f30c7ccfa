// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Transform and
// MonoBehaviour with Unity's life cycle, fake-null and object lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects, game objects, components and transforms that keep their own hierarchy, activity and
	/// component lists here. Registration, destruction, cloning, lookup, message calls and
	/// coroutines are handed to Engine.
	/// </summary>
	public class Object
	{
		static int s_nextId = 1;
		readonly int _id = s_nextId++;
		internal bool _destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		/// <summary>
		/// Marks the root of the object's hierarchy even when given a child; Unity's
		/// DontDestroyOnLoad only works for root objects or components on them.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null) go.transform.root.gameObject._keep = true;
		}
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		/// <summary>Active objects of the type, returned as an array of that type (so `as T[]` works).</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.FindAll(type).ToList();
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true;
		internal bool _keep;
		internal bool _asset;
		public Transform transform { get; private set; }
		public string tag { get; set; }
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			tag = "Untagged";
			transform = new Transform();
			transform._go = this;
			_components.Add(transform);
			if (register) Engine.Register(this); else _asset = true;
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy { get { return !_destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			c.name = name;
			_components.Add(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { r.m_Type0, r.m_Type1 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type) { return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return transform.GetComponentsInChildren(type, includeInactive); }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		/// <summary>
		/// options is not read here; in Unity RequireReceiver logs an error when no component has
		/// the method.
		/// </summary>
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			foreach (var c in _components.OfType<MonoBehaviour>().ToArray())
				if (!c._destroyed) Engine.Invoke(c, method, value, true);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string path = name.TrimStart('/');
				string first = path.Split('/')[0], rest = path.Substring(first.Length).TrimStart('/');
				foreach (var root in Engine.Roots())
					if (root.name == first && root.activeInHierarchy)
					{
						var t = rest.Length == 0 ? root.transform : root.transform.Find(rest);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		// Unity 4 shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}

	public class Component : Object
	{
		internal GameObject _go;
		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go.transform; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		public override string name { get { return _go != null ? _go.name : base.name; } set { if (_go != null) _go.name = value; else base.name = value; } }
		public Component GetComponent(Type type) { return _go.GetComponent(type); }
		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return _go.GetComponentsInChildren(type, includeInactive); }
		public bool CompareTag(string t) { return _go.tag == t; }
		public void SendMessage(string method) { _go.SendMessage(method); }
		public Renderer renderer { get { return _go.renderer; } }
		public Collider collider { get { return _go.collider; } }
		public Rigidbody rigidbody { get { return _go.rigidbody; } }
		public Camera camera { get { return _go.camera; } }
		public Animation animation { get { return _go.animation; } }
		public AudioSource audio { get { return _go.audio; } }
		public GUITexture guiTexture { get { return _go.guiTexture; } }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour && _go.activeInHierarchy && ((MonoBehaviour)(object)this)._awoken)
					Engine.Invoke(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.Name == methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _lp = Vector3.zero, _ls = Vector3.one;
		Quaternion _lr = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (_parent != null) _parent._children.Remove(this);
			_parent = p;
			if (p != null) p._children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				if (p != null) { Vector3 ps = p.lossyScale; _ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z)); }
				else _ls = ws;
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, wasActive);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
		public Quaternion localRotation { get { return _lr; } set { _lr = value; } }
		public Vector3 localScale { get { return _ls; } set { _ls = value; } }
		public Vector3 localEulerAngles { get { return _lr.eulerAngles; } set { _lr = Quaternion.Euler(value); } }
		public Matrix4x4 localToWorldMatrix { get { var m = Matrix4x4.TRS(_lp, _lr, _ls); return _parent == null ? m : _parent.localToWorldMatrix * m; } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 position
		{
			get { return _parent == null ? _lp : _parent.TransformPoint(_lp); }
			set { _lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _lr : _parent.rotation * _lr; }
			set { _lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int i) { return _children[i]; }
		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		/// <summary>Finds a child by name or by a path "a/b/c", inactive children included.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t._children.FirstOrDefault(c => c.name == part && !c._destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space space) { position += space == Space.World ? t : TransformDirection(t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space space) { Translate(new Vector3(x, y, z), space); }
		public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space)
		{
			var q = Quaternion.Euler(euler);
			if (space == Space.Self) _lr = _lr * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space space) { Rotate(new Vector3(x, y, z), space); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space space)
		{
			if (space == Space.Self) _lr = _lr * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Transform target) { if (target) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 up) { if (target) LookAt(target.position, up); }
		public void LookAt(Vector3 p) { LookAt(p, Vector3.up); }
		public void LookAt(Vector3 p, Vector3 up) { var d = p - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, up); }

		internal Component GetComponentInChildren(Type type)
		{
			if (!gameObject.activeInHierarchy) return null;
			var c = gameObject.GetComponent(type);
			if (c != null) return c;
			foreach (var ch in _children) { var r = ch.GetComponentInChildren(type); if (r != null) return r; }
			return null;
		}
		internal new T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		internal new T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		internal new Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(type, includeInactive, list);
			var arr = Array.CreateInstance(type.IsSubclassOf(typeof(Component)) || type == typeof(Component) ? type : typeof(Component), list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Component[])arr;
		}
		void Collect(Type type, bool inactive, List<Component> list)
		{
			if (!inactive && !gameObject.activeInHierarchy) return;
			list.AddRange(gameObject.GetComponents(type));
			foreach (var ch in _children) ch.Collect(type, inactive, list);
		}
		internal new T GetComponentInParent<T>()
		{
			for (var t = this; t != null; t = t._parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
	}
}
