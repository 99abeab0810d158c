// Small working replacement for iTween: each tween is a component on the tweened object that runs on game time in Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutQuad,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		linear
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	private enum Kind { Move, Rotate, Scale, Fade, Value, PunchScale, PunchPosition }

	// Every running tween, so Stop can find them by object (and by parent for includechildren).
	private static readonly List<iTween> running = new List<iTween>();

	private Kind kind;
	private string tweenName;
	private float duration;
	private float elapsed;
	private EaseType easeType = EaseType.linear;
	private LoopType loopType = LoopType.none;
	private bool backwards;
	private bool finished;
	private bool isLocal;
	private string onComplete;
	private GameObject onCompleteTarget;
	private string onUpdate;
	private GameObject onUpdateTarget;
	private Vector3 fromVector;
	private Vector3 toVector;
	private Vector3 lastPunch;
	private Quaternion fromRotation;
	private Quaternion toRotation;
	private float fromValue;
	private float toValue;
	private Renderer[] renderers;
	private float[] fromAlphas;

	// position: a Vector3 or a Transform (its position when the tween starts); islocal moves localPosition.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.Move, args);
		t.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		object position = args["position"];
		t.fromVector = t.isLocal ? target.transform.localPosition : target.transform.position;
		t.toVector = position is Transform ? ((Transform)position).position : (Vector3)position;
	}

	// rotation: a Transform whose rotation is reached.
	public static void RotateTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.Rotate, args);
		t.fromRotation = target.transform.rotation;
		t.toRotation = ((Transform)args["rotation"]).rotation;
	}

	// scale: the Vector3 localScale reached.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.Scale, args);
		t.fromVector = target.transform.localScale;
		t.toVector = (Vector3)args["scale"];
	}

	// alpha: the alpha reached by the material colour of the object's renderer (and its children's, includechildren, default true).
	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.Fade, args);
		bool includeChildren = !args.ContainsKey("includechildren") || (bool)args["includechildren"];
		Renderer[] found = includeChildren ? target.GetComponentsInChildren<Renderer>() : new Renderer[] { target.GetComponent<Renderer>() };
		List<Renderer> renderers = new List<Renderer>();
		foreach (Renderer r in found)
			if (r != null && r.material != null)
				renderers.Add(r);
		t.renderers = renderers.ToArray();
		t.fromAlphas = new float[t.renderers.Length];
		for (int i = 0; i < t.renderers.Length; i++)
			t.fromAlphas[i] = t.renderers[i].material.color.a;
		t.toValue = Convert.ToSingle(args["alpha"]);
	}

	// from, to: floats; onupdate gets the current value every frame.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.Value, args);
		t.fromValue = Convert.ToSingle(args["from"]);
		t.toValue = Convert.ToSingle(args["to"]);
		t.onUpdate = args["onupdate"] as string;
		t.onUpdateTarget = args.ContainsKey("onupdatetarget") ? (GameObject)args["onupdatetarget"] : target;
	}

	// x, y: how much localScale swells before it shakes back to where it was.
	public static void PunchScale(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.PunchScale, args);
		t.toVector = Amount(args);
	}

	// x, y: how far localPosition is pushed before it shakes back to where it was.
	public static void PunchPosition(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Kind.PunchPosition, args);
		t.toVector = Amount(args);
	}

	// Removes every tween on target, without oncomplete.
	public static void Stop(GameObject target)
	{
		Stop(target, false);
	}

	// Removes every tween on target (and on its children with includechildren), without oncomplete.
	public static void Stop(GameObject target, bool includechildren)
	{
		foreach (iTween t in Live())
			if (t.gameObject == target || (includechildren && IsBelow(t.transform, target.transform)))
				t.Remove(false);
	}

	// Removes the tweens of that name on target, without oncomplete.
	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in Live())
			if (t.gameObject == target && t.tweenName == name)
				t.Remove(false);
	}

	private static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		// A new tween of the same kind replaces the one already running on the object.
		foreach (iTween old in Live())
			if (old.gameObject == target && old.kind == kind)
				old.Remove(true);
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.tweenName = args["name"] as string;
		t.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		if (args.ContainsKey("easetype"))
			t.easeType = (EaseType)args["easetype"];
		if (args.ContainsKey("looptype"))
			t.loopType = (LoopType)args["looptype"];
		t.onComplete = args["oncomplete"] as string;
		t.onCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
		running.Add(t);
		return t;
	}

	// The running tweens, leaving out those whose object is gone.
	private static iTween[] Live()
	{
		running.RemoveAll(t => t == null);
		return running.ToArray();
	}

	private static Vector3 Amount(Hashtable args)
	{
		return new Vector3(Number(args, "x"), Number(args, "y"), Number(args, "z"));
	}

	private static float Number(Hashtable args, string key)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	private static bool IsBelow(Transform t, Transform ancestor)
	{
		for (; t != null; t = t.parent)
			if (t == ancestor)
				return true;
		return false;
	}

	void Update()
	{
		if (finished)
			return;
		elapsed += Time.deltaTime;
		if (loopType != LoopType.none && duration > 0f)
		{
			// loop starts again from the beginning; pingPong turns back at each end.
			while (elapsed >= duration)
			{
				elapsed -= duration;
				if (loopType == LoopType.pingPong)
					backwards = !backwards;
			}
			Apply(backwards ? 1f - elapsed / duration : elapsed / duration);
			return;
		}
		if (elapsed < duration)
		{
			Apply(elapsed / duration);
			return;
		}
		Apply(1f);
		Remove(false);
		if (onComplete != null && onCompleteTarget != null)
			onCompleteTarget.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
	}

	// Sets the tweened value at progress p (0 = start, 1 = end).
	private void Apply(float p)
	{
		float e = Ease(easeType, p);
		switch (kind)
		{
			case Kind.Move:
				if (isLocal)
					transform.localPosition = fromVector + (toVector - fromVector) * e;
				else
					transform.position = fromVector + (toVector - fromVector) * e;
				break;
			case Kind.Rotate:
				transform.rotation = Quaternion.Slerp(fromRotation, toRotation, e);
				break;
			case Kind.Scale:
				transform.localScale = fromVector + (toVector - fromVector) * e;
				break;
			case Kind.Fade:
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] == null)
						continue;
					Color c = renderers[i].material.color;
					renderers[i].material.color = new Color(c.r, c.g, c.b, fromAlphas[i] + (toValue - fromAlphas[i]) * e);
				}
				break;
			case Kind.Value:
				if (onUpdate != null && onUpdateTarget != null)
					onUpdateTarget.SendMessage(onUpdate, fromValue + (toValue - fromValue) * e, SendMessageOptions.DontRequireReceiver);
				break;
			case Kind.PunchScale:
				transform.localScale += Punch(p) - lastPunch;
				lastPunch = Punch(p);
				break;
			case Kind.PunchPosition:
				transform.localPosition += Punch(p) - lastPunch;
				lastPunch = Punch(p);
				break;
		}
	}

	// A shake that starts at 0, swings out by the amount, dies down and ends at 0.
	private Vector3 Punch(float p)
	{
		return toVector * (Mathf.Sin(p * Mathf.PI * 3f) * (1f - p));
	}

	private static float Ease(EaseType type, float p)
	{
		switch (type)
		{
			case EaseType.easeOutQuad: return p * (2f - p);
			case EaseType.easeInSine: return 1f - Mathf.Cos(p * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(p * Mathf.PI)) / 2f;
			default: return p;
		}
	}

	// Takes the tween off its object. A punch replaced by a new one first gives back its offset.
	private void Remove(bool undoPunch)
	{
		if (finished)
			return;
		finished = true;
		running.Remove(this);
		if (undoPunch && kind == Kind.PunchScale)
			transform.localScale -= lastPunch;
		if (undoPunch && kind == Kind.PunchPosition)
			transform.localPosition -= lastPunch;
		Destroy(this);
	}

	void OnDestroy()
	{
		finished = true;
		running.Remove(this);
	}
}
