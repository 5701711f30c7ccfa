// Stand-in for the Unity engine (UnityEngine): legacy Animation. Clips keep their time; a
// non-looping clip stops when its length has passed; animation events fire, as SendMessage to
// the object, when the clip's time passes them. A clip asked for by a name it lacks is made
// with the default length (no art ships with the game here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public void AddEvent(AnimationEvent e) { _events.Add(e); _events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	/// <summary>Clips as the inspector lists them: name, length and events.</summary>
	[Serializable]
	public class ClipInfo { public string name; public float length = 1f; public bool loop; public ClipEvent[] events = new ClipEvent[0]; }
	[Serializable]
	public class ClipEvent { public float time; public string functionName; public string stringParameter; public int intParameter; public float floatParameter; }

	public class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> s_all = new List<Animation>();
		readonly List<AnimationState> _states = new List<AnimationState>();
		/// <summary>Inspector: the clips, the first being the default clip.</summary>
		public ClipInfo[] clips = new ClipInfo[0];
		bool _built;
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		void Build()
		{
			if (_built) return;
			_built = true;
			if (!s_all.Contains(this)) s_all.Add(this);
			foreach (var c in clips)
			{
				var clip = new AnimationClip { name = c.name, length = c.length, wrapMode = c.loop ? WrapMode.Loop : WrapMode.Default };
				foreach (var e in c.events) clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.functionName, stringParameter = e.stringParameter, intParameter = e.intParameter, floatParameter = e.floatParameter });
				AddClip(clip, c.name);
			}
		}
		bool _started;
		void Start() { Build(); if (playAutomatically && _states.Count > 0) Play(); }
		/// <summary>Registered when added, so its default clip plays at its first active frame (playAutomatically).</summary>
		internal void Added() { if (!s_all.Contains(this)) s_all.Add(this); }

		public AnimationState this[string name]
		{
			get
			{
				Build();
				var s = _states.FirstOrDefault(x => x.name == name);
				if (s == null) { AddClip(new AnimationClip { name = name }, name); s = _states.Last(); }
				return s;
			}
		}
		public void AddClip(AnimationClip clip, string name)
		{
			Build();
			_states.RemoveAll(s => s.name == name);
			_states.Add(new AnimationState { clip = clip, name = name, wrapMode = clip.wrapMode });
		}
		public IEnumerator GetEnumerator() { Build(); return _states.ToList().GetEnumerator(); }
		public bool isPlaying { get { Build(); return _states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { Build(); return _states.Any(s => s.name == name && s.enabled); }

		public bool Play() { Build(); return _states.Count > 0 && Play(_states[0].name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			var s = this[name];
			foreach (var o in _states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			if (!s.enabled) s.time = s.speed < 0f ? s.length : 0f;
			s.enabled = true;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fade) { Play(name); }
		public void Stop() { Build(); foreach (var s in _states) { s.enabled = false; s.time = 0f; } }

		void Advance(float dt)
		{
			foreach (var s in _states.ToList())
			{
				if (!s.enabled) continue;
				float from = s.time, to = s.time + dt * s.speed;
				s.time = to;
				foreach (var e in s.clip._events)
				{
					bool passed = s.speed >= 0f ? (e.time > from || (from == 0f && e.time == 0f)) && e.time <= to : e.time < from && e.time >= to;
					if (passed) { SendEvent(e); if (!s.enabled) break; }
				}
				var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop) { if (s.length > 0f) s.time = Mathf.Repeat(s.time, s.length); }
				else if (mode != WrapMode.ClampForever && (s.time >= s.length || s.time < 0f)) { s.enabled = false; s.time = 0f; }
			}
		}

		void SendEvent(AnimationEvent e)
		{
			object arg = e.objectReferenceParameter != null ? e.objectReferenceParameter : e.stringParameter != null ? (object)e.stringParameter : null;
			foreach (var b in gameObject.GetComponents<MonoBehaviour>())
			{
				var m = Engine.FindMethod(b.GetType(), e.functionName);
				if (m == null) continue;
				var ps = m.GetParameters();
				object a = ps.Length == 0 ? null : ps[0].ParameterType == typeof(AnimationEvent) ? e : ps[0].ParameterType == typeof(int) ? e.intParameter : ps[0].ParameterType == typeof(float) ? (object)e.floatParameter : arg;
				Engine.Invoke(b, e.functionName, a, true);
			}
		}

		internal static void StepAll(float dt)
		{
			s_all.RemoveAll(a => a._destroyed);
			foreach (var a in s_all.ToList()) if (a.enabled && !a.gameObject._asset && a.gameObject.activeInHierarchy) { if (!a._started) { a._started = true; a.Start(); } a.Advance(dt); }
		}
	}
}
