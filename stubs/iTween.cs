// A small working replacement for the iTween animation library, written from this project's calls
// alone: MoveTo, MoveFrom, RotateTo, RotateAdd, ColorTo, ColorFrom, FadeTo, FadeFrom and Hash, with
// the keys time, delay, easetype, islocal, looptype and oncomplete, oncompletetarget,
// oncompleteparams. Each tween is a component on the tweened object, so it runs over game time while
// that object is active; a new tween of the same kind there replaces the old one. When it ends it
// sends oncomplete to oncompletetarget (by default the tweened object) with oncompleteparams.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeOutElastic }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Rotate, RotateAdd, Color, Fade }

	Kind kind;
	Hashtable args;
	float time = 1f, delay, elapsed, applied;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop;
	bool isLocal, stopped;
	Vector3 fromV, toV;
	Quaternion fromQ, toQ;
	Color fromC, toC;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, false);
	public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, true);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, false);
	public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, args, Kind.RotateAdd, false);
	public static void ColorTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Color, false);
	public static void ColorFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Color, true);
	public static void FadeTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Fade, false);
	public static void FadeFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Fade, true);

	static Kind Group(Kind k) => k == Kind.RotateAdd ? Kind.Rotate : k == Kind.Fade ? Kind.Color : k;

	static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
	{
		foreach (var c in target.components) if (c is iTween old && !old.stopped && Group(old.kind) == Group(kind)) old.Stop();
		var tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.args = args;
		if (args.Contains("time")) tw.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tw.delay = Convert.ToSingle(args["delay"]);
		// A string easetype or looptype is ignored here and leaves the default, while iTween also
		// accepts the name of the ease or loop type as a string.
		if (args["easetype"] is EaseType e) tw.ease = e;
		if (args["looptype"] is LoopType l) tw.loop = l;
		tw.isLocal = args["islocal"] is bool b && b;
		Transform t = target.transform;
		switch (kind)
		{
			case Kind.Move:
				tw.fromV = tw.isLocal ? t.localPosition : t.position;
				tw.toV = (Vector3)args["position"];
				break;
			case Kind.Rotate:
				tw.fromQ = tw.isLocal ? t.localRotation : t.rotation;
				Vector3 euler = tw.fromQ.eulerAngles;
				if (args.Contains("rotation")) euler = (Vector3)args["rotation"];
				// Only the x key overrides a target angle here; iTween reads y and z as well.
				if (args.Contains("x")) euler.x = Convert.ToSingle(args["x"]);
				tw.toQ = Quaternion.Euler(euler);
				break;
			case Kind.RotateAdd:
				tw.toV = (Vector3)args["amount"];
				break;
			case Kind.Color:
			case Kind.Fade:
				// Only a renderer on the tweened object itself is read and tinted here, while
				// iTween by default also tints its children (includechildren is true).
				tw.fromC = target.TryGetComponent(out Renderer r) ? r.material.color : Color.white;
				tw.toC = tw.fromC;
				if (kind == Kind.Color) tw.toC = (Color)args["color"];
				else tw.toC.a = Convert.ToSingle(args["alpha"]);
				break;
		}
		if (from)
		{
			(tw.fromV, tw.toV) = (tw.toV, tw.fromV);
			(tw.fromC, tw.toC) = (tw.toC, tw.fromC);
			tw.Apply(0f);
		}
	}

	void Stop()
	{
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float t = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		Apply(Ease(t));
		if (t < 1f) return;
		if (loop != LoopType.none)
		{
			if (loop == LoopType.pingPong) { (fromV, toV) = (toV, fromV); (fromQ, toQ) = (toQ, fromQ); (fromC, toC) = (toC, fromC); }
			else Apply(0f);
			elapsed = delay;
			applied = 0f;
			return;
		}
		Stop();
		if (args["oncomplete"] is string message)
		{
			GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage(message, args["oncompleteparams"]);
		}
	}

	void Apply(float e)
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				Vector3 v = fromV + (toV - fromV) * e;
				if (isLocal) t.localPosition = v; else t.position = v;
				break;
			case Kind.Rotate:
				Quaternion q = Quaternion.SlerpUnclamped(fromQ, toQ, e);
				if (isLocal) t.localRotation = q; else t.rotation = q;
				break;
			case Kind.RotateAdd:
				t.Rotate(toV * (e - applied), isLocal ? Space.Self : Space.World);
				applied = e;
				break;
			default:
				if (TryGetComponent(out Renderer r))
					r.material.color = new Color(fromC.r + (toC.r - fromC.r) * e, fromC.g + (toC.g - fromC.g) * e,
						fromC.b + (toC.b - fromC.b) * e, fromC.a + (toC.a - fromC.a) * e);
				break;
		}
	}

	float Ease(float t)
	{
		const float halfPi = Mathf.PI / 2f;
		switch (ease)
		{
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * halfPi);
			case EaseType.easeOutSine: return Mathf.Sin(t * halfPi);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeOutElastic:
				return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3)) + 1f;
			default: return t;
		}
	}
}
