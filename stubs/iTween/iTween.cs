// Stands in for iTween: each tween is an iTween component on the target, moved on in Update by Time.deltaTime.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
	}
	public enum LoopType { none, loop, pingPong }

	/// <summary>"move", "scale", "value", "shake" or "punch", and "to", "by" or "add".</summary>
	public string type, method;
	public bool isRunning, isPaused;

	Hashtable args;
	float time, delay, elapsed, fromF, toF;
	EaseType easeType;
	LoopType loopType;
	bool isLocal, reverse, killed;
	Vector3 from, to, applied;

	// ---- the calls the scripts make ----

	/// <summary>Pairs of key and value; keys are compared ignoring case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// Pairs are read up to the last complete one, so an odd trailing argument is silently
		// dropped; iTween's Hash instead logs an error and returns null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Nothing needs warming up here.</summary>
	public static void Init(GameObject target) { }

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	/// <summary>Tweens a float from "from" to "to", sending each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }
	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, "punch", "position"); }

	/// <summary>Removes every tween on the object without any callback.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	public static void Pause(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.isPaused = true; }
	public static void Resume(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.isPaused = false; }

	/// <summary>Moves a value part of the way to its target this frame, in proportion to speed.</summary>
	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
	}

	/// <summary>Called every frame: eases the object's position towards "position" over about "time" seconds.</summary>
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		args = Clean(args);
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Transform tr = target.transform;
		Vector3 cur = local ? tr.localPosition : tr.position;
		Vector3 goal = Vec(args, "position", cur, local);
		Vector3 velocity = Vector3.zero;
		// As iTween's update calls: the given time is scaled by its updateTimePercentage (0.05).
		Vector3 next = Vector3.SmoothDamp(cur, goal, ref velocity, (args.Contains("time") ? F(args["time"]) : 1f) * 0.05f);
		if (local) tr.localPosition = next; else tr.position = next;
	}

	// ---- the tween itself ----

	static Hashtable Clean(Hashtable args)
	{
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) h[e.Key] = e.Value;
		return h;
	}

	static float F(object o) { return Convert.ToSingle(o); }

	static Vector3 Vec(Hashtable args, string key, Vector3 v, bool local)
	{
		object o = args[key];
		if (o is Vector3) v = (Vector3)o;
		else if (o is Transform) v = local ? ((Transform)o).localPosition : ((Transform)o).position;
		if (args.Contains("x")) v.x = F(args["x"]);
		if (args.Contains("y")) v.y = F(args["y"]);
		if (args.Contains("z")) v.z = F(args["z"]);
		return v;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.args = args = Clean(args);
		t.time = args.Contains("time") ? F(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? F(args["delay"]) : 0f;
		t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		object e = args["easetype"];
		t.easeType = e is EaseType ? (EaseType)e : e is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)e, true) : EaseType.easeOutExpo;
		object l = args["looptype"];
		t.loopType = l is LoopType ? (LoopType)l : l is string ? (LoopType)Enum.Parse(typeof(LoopType), (string)l, true) : LoopType.none;
	}

	Vector3 position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	void Begin()
	{
		isRunning = true;
		// A new tween of the same kind replaces the one already running on the object.
		if (type != "value")
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.isRunning && other.type == type && other.method == method) other.Kill();
		if (type == "value") { fromF = F(args["from"]); toF = F(args["to"]); }
		else if (type == "scale") { from = transform.localScale; to = Vec(args, "scale", from, true); }
		else if (method == "to") { from = position; to = Vec(args, "position", from, isLocal); }
		else if (type == "move") { from = applied = Vector3.zero; to = Vec(args, "amount", Vector3.zero, isLocal); }
		else { from = position; to = Vec(args, "amount", Vector3.zero, isLocal); }
		Callback("onstart", null);
	}

	void Update()
	{
		if (killed || isPaused) return;
		if (!isRunning)
		{
			if (delay > 0f) { delay -= Time.deltaTime; return; }
			Begin();
		}
		elapsed += Time.deltaTime;
		bool done = elapsed >= time;
		float p = done ? 1f : elapsed / time;
		Apply(reverse ? 1f - p : p);
		if (killed || !done) return;
		Callback("oncomplete", null);
		if (loopType == LoopType.none) Kill();
		else { elapsed = 0f; if (loopType == LoopType.pingPong) reverse = !reverse; }
	}

	void Apply(float p)
	{
		float e = p >= 1f ? 1f : p <= 0f ? 0f : Ease(easeType, p);
		if (type == "value")
		{
			float v = fromF + (toF - fromF) * e;
			Callback("onupdate", v);
			return;
		}
		if (type == "scale") transform.localScale = from + (to - from) * e;
		else if (type == "move" && method == "to") position = from + (to - from) * e;
		else if (type == "move") { Vector3 now = to * e; transform.Translate(now - applied); applied = now; }
		else if (type == "shake")
		{
			Vector3 a = to * (1f - p);
			position = from + new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z));
		}
		else position = from + to * (p <= 0f || p >= 1f ? 0f : Mathf.Pow(2f, -10f * p) * MathF.Sin(p * 2f * Mathf.PI / 0.3f));
		Callback("onupdate", null);
	}

	void Callback(string kind, object value)
	{
		string name = args[kind] as string;
		if (name == null) return;
		GameObject target = args.Contains(kind + "target") ? args[kind + "target"] as GameObject : gameObject;
		if (target == null) return;
		if (args.Contains(kind + "params")) target.SendMessage(name, args[kind + "params"], SendMessageOptions.DontRequireReceiver);
		else if (value != null) target.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
	}

	void Kill()
	{
		killed = true;
		isRunning = false;
		Destroy(this);
	}

	/// <summary>Ease curves: each family's ease-in curve, mirrored for ease-out and joined for in-out.</summary>
	static float Ease(EaseType ease, float t)
	{
		if (ease == EaseType.linear) return t;
		string n = ease.ToString();
		if (n.StartsWith("easeInOut")) { string f = n.Substring(9); return t < 0.5f ? In(f, 2f * t) / 2f : 1f - In(f, 2f - 2f * t) / 2f; }
		if (n.StartsWith("easeIn")) return In(n.Substring(6), t);
		return 1f - In(n.Substring(7), 1f - t);
	}

	static float In(string f, float x)
	{
		switch (f)
		{
			case "Quad": return x * x;
			case "Cubic": return x * x * x;
			case "Quart": return x * x * x * x;
			case "Quint": return x * x * x * x * x;
			case "Sine": return 1f - MathF.Cos(x * Mathf.PI / 2f);
			case "Expo": return x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f));
			case "Circ": return 1f - Mathf.Sqrt(1f - x * x);
			case "Back": return x * x * (2.70158f * x - 1.70158f);
			case "Elastic": return x <= 0f || x >= 1f ? x : -Mathf.Pow(2f, 10f * (x - 1f)) * MathF.Sin((x - 1.075f) * 2f * Mathf.PI / 0.3f);
			default: // Bounce
				x = 1f - x;
				float b = x < 1f / 2.75f ? 7.5625f * x * x
					: x < 2f / 2.75f ? 7.5625f * (x -= 1.5f / 2.75f) * x + 0.75f
					: x < 2.5f / 2.75f ? 7.5625f * (x -= 2.25f / 2.75f) * x + 0.9375f
					: 7.5625f * (x -= 2.625f / 2.75f) * x + 0.984375f;
				return 1f - b;
		}
	}
}
