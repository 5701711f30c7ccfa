// Stand-in for the iTween plug-in (iTween: MoveTo, MoveBy, MoveFrom, ShakePosition, Hash): each call
// adds an iTween component to the target that, after "delay", moves its transform over "time"
// (linear), then sends "oncomplete" to "oncompletetarget" (default: the target) with
// "oncompleteparams" and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind
	{
		MoveTo,
		MoveBy,
		MoveFrom,
		Shake
	}

	static readonly System.Random s_random = new System.Random();

	private Kind _kind;
	private Hashtable _args;
	private float _time;
	private float _delay;
	private float _elapsed;
	private bool _running;
	private Vector3 _from;
	private Vector3 _to;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }

	/// <summary>Puts the target at the given position at once and moves it back to where it was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args, Kind.MoveFrom);
		tween._to = target.transform.position;
		tween._from = Position(args, tween._to);
		target.transform.position = tween._from;
	}

	/// <summary>Shakes the position by up to "amount" (or x/y/z), fading out over time, and puts it back.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

	static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		var tween = target.AddComponent<iTween>();
		tween._kind = kind;
		tween._args = args;
		tween._time = Number(args, "time", 1f);
		tween._delay = Number(args, "delay", 0f);
		return tween;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed < _delay) return;
		if (!_running)
		{
			_running = true;
			Begin();
		}
		float t = _time > 0f ? Mathf.Clamp01((_elapsed - _delay) / _time) : 1f;
		if (_kind == Kind.Shake)
		{
			float fade = 1f - t;
			transform.position = t < 1f ? _from + new Vector3(Jitter(_to.x), Jitter(_to.y), Jitter(_to.z)) * fade : _from;
		}
		else
		{
			transform.position = Vector3.Lerp(_from, _to, t);
		}
		if (t >= 1f) Complete();
	}

	void Begin()
	{
		Vector3 pos = transform.position;
		switch (_kind)
		{
		case Kind.MoveTo:
			_from = pos;
			_to = Position(_args, pos);
			break;
		case Kind.MoveBy:
			_from = pos;
			_to = pos + transform.TransformDirection(Amount(_args));
			break;
		case Kind.Shake:
			_from = pos;
			_to = Amount(_args);
			break;
		}
	}

	void Complete()
	{
		Destroy(this);
		object method = _args["oncomplete"];
		if (method == null) return;
		var target = _args["oncompletetarget"] as GameObject;
		if (target == null) target = gameObject;
		object param = _args["oncompleteparams"];
		if (param != null) target.SendMessage(method.ToString(), param, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	static float Jitter(float amount)
	{
		return (float)(s_random.NextDouble() * 2.0 - 1.0) * amount;
	}

	/// <summary>"position" (Vector3 or Transform), else the current position with the given x/y/z.</summary>
	static Vector3 Position(Hashtable args, Vector3 current)
	{
		object p = args["position"];
		if (p is Vector3) return (Vector3)p;
		if (p is Transform) return ((Transform)p).position;
		return new Vector3(Number(args, "x", current.x), Number(args, "y", current.y), Number(args, "z", current.z));
	}

	/// <summary>"amount" (Vector3), else x/y/z.</summary>
	static Vector3 Amount(Hashtable args)
	{
		object a = args["amount"];
		if (a is Vector3) return (Vector3)a;
		return new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		object v = args[key];
		return v == null ? fallback : Convert.ToSingle(v);
	}
}
