// The host side of the engine stand-in: the game loop, scenes, prefabs, input and object bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Scene name -> builder that creates the scene's objects when Application.LoadLevel loads it.</summary>
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Resource path -> GameObject template that Resources.Load returns; a registered template is kept inactive.</summary>
		public static PrefabRegistry Prefabs = new PrefabRegistry();
		/// <summary>Every line the game logged (Debug.Log, errors, script exceptions).</summary>
		public static List<string> Log = new List<string>();
		public static bool Quiet = true;

		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Timer> timers = new List<Timer>();
		static List<Object> toDestroy = new List<Object>();
		static string levelToLoad;
		static GameObject clicked;
		internal static Dictionary<string, int> levelIndex = new Dictionary<string, int>();

		class Timer { public Component owner; public string method; public Action action; public float time; }

		// ---- host API ----
		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
		/// <summary>
		/// Converts seconds to frames at 60 per second, so Run(0.5f) steps 30 frames and any
		/// request shorter than one frame still steps one.
		/// </summary>
		public static void Run(float seconds) { Step(Mathf.Max(1, (int)Math.Round(seconds * 60f))); }

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); timers.Clear(); toDestroy.Clear();
			Scenes.Clear(); Prefabs.Clear(); Log.Clear(); levelIndex.Clear();
			levelToLoad = null; clicked = null;
			Time.Reset(); Input.Reset();
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			Application.Requests.Clear();
			Screen.Reset();
		}

		public static void SetButton(string name, bool down) { Input.buttons[name] = down; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMouse(Vector3 screenPosition, bool down) { Input.mousePosition = screenPosition; Input.mouse = down; }
		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
		/// <summary>The controllers plugged in, as Input.GetJoystickNames reports them.</summary>
		public static void SetJoysticks(params string[] names) { Input.joysticks = names; }
		/// <summary>What NGUI's UICamera does for the collider under the pointer: button 0 goes up this frame and the object gets OnClick.</summary>
		public static void Click(GameObject go)
		{
			Input.prevMouse = true; Input.mouse = false;
			clicked = go;
			Step();
		}

		// ---- the frame ----
		static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (Timer t in timers.Where(t => t.action != null && t.time <= Time.time).ToList()) { timers.Remove(t); Guard(t.action); }
			StartPending();
			if (Time.timeScale > 0f)
			{
				// Exactly one FixedUpdate per frame while timeScale is above zero, where Unity
				// runs it as many times as the fixed timestep fits into the frame, possibly none.
				CallAll("FixedUpdate");
				Physics.Simulate();
				Resume(c => c.waitFor is WaitForFixedUpdate);
			}
			if (clicked != null) { GameObject g = clicked; clicked = null; Send(g, "OnClick", null); }
			StartPending();
			CallAll("Update");
			Resume(c => c.waitFor == null && c.resumeFrame <= Time.frameCount || c.waitFor is WaitForSeconds && c.resumeTime <= Time.time);
			foreach (Timer t in timers.Where(t => t.action == null && t.time <= Time.time).ToList())
			{
				timers.Remove(t);
				if (t.owner != null && ((Behaviour)t.owner).Live) Invoke(t.owner, t.method, null);
			}
			CallAll("LateUpdate");
			Resume(c => c.waitFor is WaitForEndOfFrame);
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			if (levelToLoad != null) LoadNow();
			Input.EndFrame();
		}

		static void StartPending()
		{
			foreach (Behaviour b in Behaviours().Where(b => !b.started && b.enabled).ToList())
			{
				if (b.started || !b.enabled || !b.Live) continue;
				b.started = true;
				object r = Invoke(b, "Start", null);
				if (r is IEnumerator e && b is MonoBehaviour m) StartCoroutine(m, e, null);
			}
		}
		static IEnumerable<Behaviour> Behaviours()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour b && b.awoken && !b.destroyed) yield return b;
			}
		}
		static void CallAll(string method)
		{
			foreach (Behaviour b in Behaviours().ToList())
				if (b.started && b.enabled && b.Live && Find(b.GetType(), method) != null) Invoke(b, method, null);
		}

		// ---- scenes ----
		internal static void RequestLoad(string name) { levelToLoad = name; }
		static void LoadNow()
		{
			string name = levelToLoad;
			levelToLoad = null;
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(go);
			// loadedLevel counts scene names in the order they are first loaded here (the first 0,
			// the next new one 1), not their build-settings index as in Unity.
			if (!levelIndex.ContainsKey(name)) levelIndex[name] = levelIndex.Count;
			Application.loadedLevelName = name;
			Application.loadedLevel = levelIndex[name];
			Time.timeSinceLevelLoad = 0f;
			Action build;
			if (Scenes.TryGetValue(name, out build)) Guard(build);
			else Print("Warning", "scene '" + name + "' has no builder; it is empty");
			foreach (GameObject go in objects.ToArray()) Send(go, "OnLevelWasLoaded", Application.loadedLevel);
		}

		// ---- objects ----
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void MakeTemplate(GameObject go)
		{
			if (go.template) return;
			if (go.activeInHierarchy) ActivationChanged(go, false);
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.template = true; objects.Remove(t.gameObject); }
		}
		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

		internal static void ComponentAdded(Component c)
		{
			if (c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
		}
		static void Wake(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && !b.destroyed && b.Live) Call(b, "OnEnable");
		}
		internal static void ActivationChanged(GameObject go, bool now)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is Behaviour b) || b.destroyed) continue;
				if (now) Wake(b);
				else
				{
					if (b.awoken && b.enabled) Call(b, "OnDisable");
					if (b is MonoBehaviour m) StopCoroutines(m, x => true);
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf && !t.destroyed) ActivationChanged(t.gameObject, now);
		}

		internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.transform.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b)
				{
					if (b.awoken && b.enabled && b.Live) Call(b, "OnDisable");
					if (b.awoken) Call(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		/// <summary>The items as an array of the asked type, as Unity's queries return them.</summary>
		internal static Array TypedArray(IEnumerable<Object> items, Type type)
		{
			var list = items.ToList();
			Array arr = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return arr;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) { Object copy = (Object)ShallowCopy(original); copy.name = original.name; return copy; }
			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			GameObject root = CloneTree(src, null, map, made);
			Func<object, object> mapper = v => v is Object ob && map.TryGetValue(ob, out Object m) ? m : v;
			foreach (var pair in map)
				if (pair.Key is Component sc) ((Component)pair.Value).CopyFrom(sc, mapper);
			root.name = src.name + "(Clone)";
			if (src.template) root.SetActiveSilently(true);
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			root.transform.localScale = src.transform.lossyScale;
			foreach (GameObject g in made) objects.Add(g);
			foreach (GameObject g in made)
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) if (c is Behaviour b && !b.destroyed) Wake(b);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			go.SetActiveSilently(src.activeSelf);
			map[src] = go;
			made.Add(go);
			foreach (Component c in src.components)
			{
				if (c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
			foreach (Transform child in src.transform.children.ToArray()) if (!child.destroyed) CloneTree(child.gameObject, go.transform, map, made);
			return go;
		}

		static bool IsStub(Type t) { string a = t.Assembly.GetName().Name; return a == "UnityEngine" || a == "Plugins"; }
		internal static void CopyFields(Component src, Component dst, Func<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stub = IsStub(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized) continue;
					// Game classes copy as Unity serialises them, public or [SerializeField]
					// fields of serialisable types, except that readonly fields are copied too,
					// which Unity leaves out; stub types copy every field not marked
					// [NonSerialized].
					if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!stub && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, DeepCopy(f.GetValue(src), map));
				}
			}
		}
		static object ShallowCopy(object v) { return v.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null); }
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
			return t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t) && t.Namespace != "System";
		}
		static object DeepCopy(object v, Func<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map(v);
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(DeepCopy(a.GetValue(i), map), i);
				return n;
			}
			if (v is IDictionary d)
			{
				var n = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in d) n[e.Key] = DeepCopy(e.Value, map);
				return n;
			}
			if (v is IList l && v.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(DeepCopy(e, map));
				return n;
			}
			if (v.GetType().IsSerializable && !(v is Delegate) && v.GetType().Namespace != "System")
			{
				object n = ShallowCopy(v);
				foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(n, DeepCopy(f.GetValue(v), map));
				return n;
			}
			return v;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (methods.TryGetValue((type, name), out found)) return found;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
				if (m.Length > 0) { found = m; break; }
			}
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the named method on the component, if it has one; returns what it returned.</summary>
		internal static object Invoke(Component c, string name, object value)
		{
			MethodInfo[] ms = Find(c.GetType(), name);
			if (ms == null) return null;
			MethodInfo m = value != null
				? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, value)) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
				: ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
			if (m == null) m = ms[0];
			object[] args = m.GetParameters().Length == 0 ? null : new[] { Arg(m.GetParameters()[0].ParameterType, value) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Print("Exception", e.InnerException); }
			catch (Exception e) { Print("Exception", e); }
			return null;
		}
		static bool Fits(Type t, object v) { return t.IsInstanceOfType(v) || (t.IsPrimitive && v is IConvertible); }
		static object Arg(Type t, object v)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(v)) return v;
			try { return Convert.ChangeType(v, t); } catch { return t.IsValueType ? Activator.CreateInstance(t) : null; }
		}
		internal static void Call(Component c, string name) { Invoke(c, name, null); }

		/// <summary>SendMessage: every component of an active object that has the method gets it; coroutines start.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || Find(c.GetType(), name) == null) continue;
				got = true;
				object r = Invoke(c, name, value);
				if (r is IEnumerator e && c is MonoBehaviour m) StartCoroutine(m, e, name);
			}
			return got;
		}

		// ---- coroutines and timers ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			if (!owner.Live) { Print("Warning", "Coroutine couldn't be started because " + owner.name + " is inactive"); return c; }
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			if (c.done) return;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Print("Exception", e); more = false; }
			if (!more) { Finish(c); return; }
			object y = c.routine.Current;
			if (y is IEnumerator inner) y = StartCoroutine(c.owner, inner, null);
			c.waitFor = y is YieldInstruction ? y : null;
			c.resumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
			if (y is Coroutine child)
			{
				if (child.done) { c.waitFor = null; }
				else child.parent = c;
			}
		}
		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			if (c.parent != null && !c.parent.done && c.parent.waitFor == c) Advance(c.parent);
		}
		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner.Live) { c.done = true; coroutines.Remove(c); continue; }
				if (!(c.waitFor is Coroutine) && ready(c)) Advance(c);
			}
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
		}
		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			timers.Add(new Timer { owner = owner, method = method, time = Time.time + time });
		}
		internal static void Later(float seconds, Action action) { timers.Add(new Timer { action = action, time = Time.time + seconds }); }

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Print("Exception", e); }
		}
		internal static void Print(string kind, object message)
		{
			string line = kind == "Log" ? message + "" : kind + ": " + message;
			Log.Add(line);
			if (!Quiet) Console.WriteLine(line);
		}
	}

	/// <summary>Resource path -> prefab template (case-insensitive). A registered template leaves the scene and is kept inactive.</summary>
	public class PrefabRegistry : Dictionary<string, GameObject>
	{
		public PrefabRegistry() : base(StringComparer.OrdinalIgnoreCase) { }
		public new GameObject this[string path]
		{
			get { return base[path]; }
			set { Engine.MakeTemplate(value); base[path] = value; }
		}
		public new void Add(string path, GameObject go) { this[path] = go; }
	}
}
