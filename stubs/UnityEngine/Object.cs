// Stand-in for Unity's Object: identity, lifetime, Instantiate, Destroy and the object queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;

		/// <summary>
		/// A destroyed object still reports its name in this stub. Unity throws a
		/// MissingReferenceException when it is read.
		/// </summary>
		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t)
		{
			if (IsNull(o)) return;
			if (t > 0f) Engine.Later(t, () => Destroy(o));
			else Engine.QueueDestroy(o);
		}
		public static void DestroyImmediate(Object o)
		{
			if (IsNull(o)) return;
			Engine.DestroyNow(o);
		}
		public static void DestroyObject(Object o) { Destroy(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return (Object[])Engine.TypedArray(found, type);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("Log", message); }
		public static void LogWarning(object message) { Engine.Print("Warning", message); }
		public static void LogError(object message) { Engine.Print("Error", message); }
	}
}
