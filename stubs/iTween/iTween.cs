// Replacement for the iTween calls made (MoveBy, RotateBy, RotateTo, Stop, Hash): a component on the target that moves or turns it over frames.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component to the target; it waits "delay" seconds, then runs "time"
/// seconds (default 1) through the "easetype" curve (default easeOutExpo). "looptype" "pingPong"
/// runs back and forth forever (waiting the delay again at each end), "loop" restarts; otherwise the
/// component removes itself when done. A new tween of the same kind stops the running one. Keys are
/// read without regard to case.
/// </summary>
public class iTween : MonoBehaviour
{
	enum Kind { MoveBy, RotateBy, RotateTo }

	Kind kind;
	Vector3 amount;
	bool isLocal;
	float time = 1f, delay;
	string easeType = "easeoutexpo", loopType = "none";
	bool stopped, running, reverse;
	float elapsed, waited;
	Vector3 applied, fromEuler, toEuler;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveBy);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateBy);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateTo);
	}

	/// <summary>Stops every tween on the target where it stands.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Halt();
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.kind == kind && !t.stopped) t.Halt();
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
		tween.delay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0f;
		if (a.ContainsKey("easetype")) tween.easeType = a["easetype"].ToString().ToLowerInvariant();
		if (a.ContainsKey("looptype")) tween.loopType = a["looptype"].ToString().ToLowerInvariant();
		tween.isLocal = a.ContainsKey("islocal") && Convert.ToBoolean(a["islocal"]);
		if (kind == Kind.RotateTo)
		{
			tween.amount = a.ContainsKey("rotation") ? (Vector3)a["rotation"] : Vector3.zero;
		}
		else
		{
			Vector3 v = Vector3.zero;
			if (a.ContainsKey("x")) v.x = Convert.ToSingle(a["x"]);
			if (a.ContainsKey("y")) v.y = Convert.ToSingle(a["y"]);
			if (a.ContainsKey("z")) v.z = Convert.ToSingle(a["z"]);
			// RotateBy counts whole turns.
			tween.amount = kind == Kind.RotateBy ? v * 360f : v;
		}
	}

	void Halt()
	{
		stopped = true;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		if (!running)
		{
			waited += Time.deltaTime;
			if (waited < delay) return;
			running = true;
			elapsed = 0f;
			if (kind == Kind.RotateTo && !reverse) Begin();
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float p = Ease(t);
		Apply(reverse ? 1f - p : p);
		if (t < 1f) return;
		if (loopType == "pingpong")
		{
			reverse = !reverse;
			Restart();
		}
		else if (loopType == "loop")
		{
			// "By" tweens carry on from where they ended; RotateTo starts over from its first pose.
			if (kind != Kind.RotateTo) applied = Vector3.zero;
			else Apply(0f);
			Restart();
		}
		else
		{
			Halt();
		}
	}

	void Restart()
	{
		running = false;
		waited = 0f;
	}

	void Begin()
	{
		fromEuler = isLocal ? transform.localEulerAngles : transform.eulerAngles;
		// Each axis turns the short way round.
		toEuler = new Vector3(Near(fromEuler.x, amount.x), Near(fromEuler.y, amount.y), Near(fromEuler.z, amount.z));
	}

	static float Near(float from, float to)
	{
		return from + Mathf.DeltaAngle(from, to);
	}

	/// <summary>Places the target at progress p (0 = start pose, 1 = end pose).</summary>
	void Apply(float p)
	{
		if (kind == Kind.RotateTo)
		{
			Vector3 e = fromEuler + (toEuler - fromEuler) * p;
			if (isLocal) transform.localEulerAngles = e;
			else transform.eulerAngles = e;
			return;
		}
		Vector3 now = amount * p;
		Vector3 step = now - applied;
		applied = now;
		if (kind == Kind.MoveBy) transform.Translate(step, Space.Self);
		else transform.Rotate(step, Space.Self);
	}

	float Ease(float t)
	{
		switch (easeType)
		{
			case "linear":
				return t;
			case "easeoutquad":
				return -t * (t - 2f);
			case "easeinoutexpo":
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, 10f - 20f * t);
			case "easeinoutback":
			{
				const float s = 1.70158f * 1.525f;
				float u = t * 2f;
				if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			}
			default:
				// easeOutExpo, iTween's default curve; unnamed curves use it too.
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
