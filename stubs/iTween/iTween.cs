// Stand-in for the iTween library: the tweens, keys, eases and callbacks the game's scripts use, one component per tween on the tweened object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInOutQuad,
		easeOutCubic,
		easeInOutCubic,
		easeOutExpo,
		easeInCirc,
		easeOutCirc,
		easeOutElastic,
		linear,
	}

	public enum LoopType
	{
		none,
		pingPong,
	}

	enum Method
	{
		MoveTo,
		MoveBy,
		ScaleTo,
		ScaleFrom,
		ScaleBy,
		RotateTo,
		ShakePosition,
		ValueTo,
	}

	/// <summary>
	/// The tweens not yet finished or stopped, on every object.
	/// </summary>
	static List<iTween> tweens = new List<iTween>();
	static System.Random shakeRandom = new System.Random();

	Hashtable args;
	Method method;
	string kind;
	string tweenName;
	float time;
	EaseType easeType;
	LoopType loopType;
	bool ignoreTimeScale;
	bool isLocal;

	float createdAt;
	float lastRealTime;
	float elapsed;
	bool begun;
	bool done;
	float[] from;
	float[] to;
	Vector3 shakeAmount;
	Vector3 movedBy;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// An odd count silently drops the last key, unlike iTween, which logs an error and returns
		// null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.MoveTo, "move");
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.MoveBy, "move");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.ScaleTo, "scale");
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.ScaleFrom, "scale");
	}

	public static void ScaleBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.ScaleBy, "scale");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.RotateTo, "rotate");
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.ShakePosition, "shake");
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Method.ValueTo, "value");
	}

	/// <summary>
	/// Drops every tween of the object, without callbacks.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in Running(target))
		{
			tween.Drop();
		}
	}

	/// <summary>
	/// Drops the object's tweens given that name, without callbacks.
	/// </summary>
	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in Running(target))
		{
			if (tween.tweenName == name)
			{
				tween.Drop();
			}
		}
	}

	static List<iTween> Running(GameObject target)
	{
		List<iTween> found = new List<iTween>();
		foreach (iTween tween in tweens.ToArray())
		{
			if (tween == null)
			{
				tweens.Remove(tween);
			}
			else if (tween.gameObject == target)
			{
				found.Add(tween);
			}
		}
		return found;
	}

	/// <summary>
	/// Adds the tween to the object; it starts in the next frame. A move, scale, rotation or shake
	/// replaces a running one of the same kind on the object, unless both have identical arguments,
	/// in which case the new one is dropped.
	/// </summary>
	static void Launch(GameObject target, Hashtable args, Method method, string kind)
	{
		Hashtable copy = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		if (kind != "value")
		{
			List<iTween> sameKind = Running(target).FindAll(t => t.kind == kind);
			if (sameKind.Exists(t => t.method == method && SameArgs(t.args, copy)))
			{
				return;
			}
			foreach (iTween old in sameKind)
			{
				old.Drop();
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.args = copy;
		tween.method = method;
		tween.kind = kind;
		tween.tweenName = copy["name"] as string;
		// Only "time" sets the duration; "speed" and "delay" are ignored here, unlike iTween,
		// which derives the time from a speed and waits out a delay before starting.
		tween.time = copy.ContainsKey("time") ? ToFloat(copy["time"]) : 1f;
		tween.easeType = ParseEase(copy["easetype"]);
		tween.loopType = copy["looptype"] is LoopType ? (LoopType)copy["looptype"] : LoopType.none;
		tween.ignoreTimeScale = copy.ContainsKey("ignoretimescale") && Convert.ToBoolean(copy["ignoretimescale"]);
		tween.isLocal = copy.ContainsKey("islocal") && Convert.ToBoolean(copy["islocal"]);
		tween.createdAt = tween.lastRealTime = Time.realtimeSinceStartup;
		tweens.Add(tween);
	}

	static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		foreach (DictionaryEntry entry in a)
		{
			if (!b.ContainsKey(entry.Key) || !Equals(entry.Value, b[entry.Key]))
			{
				return false;
			}
		}
		return true;
	}

	static float ToFloat(object value)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	static EaseType ParseEase(object value)
	{
		EaseType ease;
		if (value is EaseType)
		{
			return (EaseType)value;
		}
		if (value is string && Enum.TryParse((string)value, true, out ease))
		{
			return ease;
		}
		return EaseType.easeOutExpo;
	}

	void OnEnable()
	{
		// Real time spent inactive does not count.
		lastRealTime = Time.realtimeSinceStartup;
	}

	void OnDestroy()
	{
		tweens.Remove(this);
	}

	void Drop()
	{
		done = true;
		tweens.Remove(this);
		Destroy(this);
	}

	void Update()
	{
		if (done)
		{
			return;
		}
		float now = Time.realtimeSinceStartup;
		if (!begun)
		{
			if (now == createdAt)
			{
				return;
			}
			Begin();
			begun = true;
		}
		elapsed += ignoreTimeScale ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;
		if (elapsed < time)
		{
			float[] current = Current(elapsed / time);
			Apply(current);
			Notify("onupdate", current);
			return;
		}
		Apply(method == Method.ShakePosition ? from : to);
		if (loopType == LoopType.pingPong)
		{
			Notify("onupdate", to);
			float[] swap = from;
			from = to;
			to = swap;
			elapsed = 0f;
			return;
		}
		done = true;
		tweens.Remove(this);
		Destroy(this);
		Notify("onupdate", to);
		Notify("oncomplete", null);
	}

	/// <summary>
	/// Takes the start and end values from the object's state and the arguments.
	/// </summary>
	void Begin()
	{
		Transform t = transform;
		switch (method)
		{
			case Method.MoveTo:
				from = Floats(isLocal ? t.localPosition : t.position);
				to = Override(ArgVector("position", from));
				break;
			case Method.MoveBy:
				from = new float[3];
				to = Override(from);
				break;
			case Method.ScaleTo:
				from = Floats(t.localScale);
				to = Override(ArgVector("scale", from));
				break;
			case Method.ScaleFrom:
				to = Floats(t.localScale);
				from = Override(to);
				t.localScale = ToVector3(from);
				break;
			case Method.ScaleBy:
				from = Floats(t.localScale);
				to = Override(new float[] { 1f, 1f, 1f });
				for (int i = 0; i < 3; i++)
				{
					to[i] *= from[i];
				}
				break;
			case Method.RotateTo:
				from = Floats(isLocal ? t.localEulerAngles : t.eulerAngles);
				// The target comes only from "x", "y" and "z"; a "rotation" argument is ignored
				// here, unlike iTween, which accepts a Vector3 or Transform under that key.
				to = Override(from);
				for (int i = 0; i < 3; i++)
				{
					float delta = (to[i] - from[i]) % 360f;
					to[i] = from[i] + (delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta);
				}
				break;
			case Method.ShakePosition:
				from = to = Floats(isLocal ? t.localPosition : t.position);
				shakeAmount = ToVector3(Override(new float[3]));
				break;
			default:
				from = Floats(args["from"]);
				to = Floats(args["to"]);
				break;
		}
	}

	float[] ArgVector(string key, float[] fallback)
	{
		// Only a Vector3 is taken; a Transform gives the current value here, unlike iTween, which
		// also accepts a Transform as the target.
		return args[key] is Vector3 ? Floats(args[key]) : (float[])fallback.Clone();
	}

	/// <summary>
	/// Replaces the axes given as "x", "y" or "z".
	/// </summary>
	float[] Override(float[] values)
	{
		float[] result = (float[])values.Clone();
		string[] axes = { "x", "y", "z" };
		for (int i = 0; i < 3; i++)
		{
			if (args.ContainsKey(axes[i]))
			{
				result[i] = ToFloat(args[axes[i]]);
			}
		}
		return result;
	}

	/// <summary>
	/// The value at progress p (0..1): eased between from and to, or a fading random offset for a shake.
	/// </summary>
	float[] Current(float p)
	{
		float[] result = new float[from.Length];
		if (method == Method.ShakePosition)
		{
			Vector3 amount = shakeAmount * (1f - p);
			float[] offset = { amount.x, amount.y, amount.z };
			for (int i = 0; i < 3; i++)
			{
				result[i] = from[i] + offset[i] * (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
			}
			return result;
		}
		float e = Ease(easeType, p);
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = from[i] + (to[i] - from[i]) * e;
		}
		return result;
	}

	void Apply(float[] v)
	{
		Transform t = transform;
		switch (method)
		{
			case Method.MoveTo:
			case Method.ShakePosition:
				if (isLocal)
				{
					t.localPosition = ToVector3(v);
				}
				else
				{
					t.position = ToVector3(v);
				}
				break;
			case Method.MoveBy:
				// Always moves in the object's local space, ignoring a "space" argument, which
				// iTween honours.
				t.Translate(ToVector3(v) - movedBy);
				movedBy = ToVector3(v);
				break;
			case Method.ScaleTo:
			case Method.ScaleFrom:
			case Method.ScaleBy:
				t.localScale = ToVector3(v);
				break;
			case Method.RotateTo:
				if (isLocal)
				{
					t.localEulerAngles = ToVector3(v);
				}
				else
				{
					t.eulerAngles = ToVector3(v);
				}
				break;
		}
	}

	/// <summary>
	/// Sends the named callback to its target (default: the tweened object); onupdate of a value tween
	/// carries the value, boxed as the type of "from".
	/// </summary>
	void Notify(string key, float[] value)
	{
		string callback = args[key] as string;
		if (string.IsNullOrEmpty(callback))
		{
			return;
		}
		GameObject target = args[key + "target"] as GameObject;
		if (target == null)
		{
			if (args[key + "target"] != null)
			{
				return;
			}
			target = gameObject;
		}
		// Any "onupdateparams" or "oncompleteparams" argument is ignored and "onstart" is never
		// sent, unlike iTween, which passes those parameters to the callback and supports a start
		// callback.
		if (value != null && method == Method.ValueTo)
		{
			target.SendMessage(callback, Box(value), SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
		}
	}

	object Box(float[] v)
	{
		if (args["from"] is Color)
		{
			return new Color(v[0], v[1], v[2], v[3]);
		}
		// A Vector3 "from" yields only its x as a float here, unlike iTween's ValueTo, which
		// passes a Vector3 to the callback.
		return v[0];
	}

	static float[] Floats(object value)
	{
		if (value is Color)
		{
			Color c = (Color)value;
			return new float[] { c.r, c.g, c.b, c.a };
		}
		if (value is Vector3)
		{
			Vector3 v = (Vector3)value;
			return new float[] { v.x, v.y, v.z };
		}
		return new float[] { ToFloat(value) };
	}

	static Vector3 ToVector3(float[] v)
	{
		return new Vector3(v[0], v[1], v[2]);
	}

	/// <summary>
	/// The standard easing curves, from 0 at p = 0 to 1 at p = 1.
	/// </summary>
	static float Ease(EaseType ease, float p)
	{
		const float halfPi = (float)(Math.PI / 2.0);
		switch (ease)
		{
			case EaseType.easeInSine:
				return 1f - MathF.Cos(p * halfPi);
			case EaseType.easeOutSine:
				return MathF.Sin(p * halfPi);
			case EaseType.easeInOutSine:
				return (1f - MathF.Cos(p * MathF.PI)) * 0.5f;
			case EaseType.easeInOutQuad:
				return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			case EaseType.easeOutCubic:
				return 1f - (1f - p) * (1f - p) * (1f - p);
			case EaseType.easeInOutCubic:
				return p < 0.5f ? 4f * p * p * p : 1f - 4f * (1f - p) * (1f - p) * (1f - p);
			case EaseType.easeOutExpo:
				return 1f - MathF.Pow(2f, -10f * p);
			case EaseType.easeInCirc:
				return 1f - MathF.Sqrt(1f - p * p);
			case EaseType.easeOutCirc:
				return MathF.Sqrt(1f - (p - 1f) * (p - 1f));
			case EaseType.easeOutElastic:
				// Period 0.3: overshoots, then settles on 1.
				return p <= 0f ? 0f : MathF.Pow(2f, -10f * p) * MathF.Sin((p - 0.075f) * 2f * MathF.PI / 0.3f) + 1f;
			default:
				return p;
		}
	}
}
