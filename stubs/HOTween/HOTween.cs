// Stands in for HOTween: To(target, seconds, TweenParms.Prop(name, value)) moves a field or property over time (reflection), driven by a hidden host object.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();

		public TweenParms Prop(string propName, object endVal)
		{
			props.Add(new KeyValuePair<string, object>(propName, endVal));
			return this;
		}
	}

	public class Tweener
	{
		internal object target;
		internal float duration, elapsed;
		internal List<MemberInfo> members = new List<MemberInfo>();
		internal List<object> starts = new List<object>(), ends = new List<object>();
		public bool isComplete;
	}

	public static class HOTween
	{
		class Host : MonoBehaviour
		{
			public readonly List<Tweener> tweens = new List<Tweener>();

			void Update()
			{
				foreach (Tweener t in tweens.ToArray())
				{
					Object unityTarget = t.target as Object;
					if (t.target is Object && unityTarget == null) { tweens.Remove(t); continue; }
					t.elapsed += Time.deltaTime;
					float p = t.duration > 0f ? Mathf.Clamp01(t.elapsed / t.duration) : 1f;
					float e = p * (2f - p); // HOTween's default ease, out-quad
					for (int i = 0; i < t.members.Count; ++i) Set(t.target, t.members[i], Lerp(t.starts[i], t.ends[i], e));
					if (p >= 1f) { t.isComplete = true; tweens.Remove(t); }
				}
			}
		}

		static Host host;

		/// <summary>Tweens each named field or property of target to its value over the given seconds.</summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener { target = target, duration = duration };
			foreach (KeyValuePair<string, object> prop in parms.props)
			{
				MemberInfo m = (MemberInfo)target.GetType().GetProperty(prop.Key) ?? target.GetType().GetField(prop.Key);
				if (m == null) { Debug.LogWarning("HOTween: no member " + prop.Key + " on " + target); continue; }
				t.members.Add(m);
				t.starts.Add(Get(target, m));
				t.ends.Add(prop.Value);
			}
			if (host == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				host = go.AddComponent<Host>();
			}
			host.tweens.Add(t);
			return t;
		}

		static object Get(object o, MemberInfo m) { PropertyInfo p = m as PropertyInfo; return p != null ? p.GetValue(o, null) : ((FieldInfo)m).GetValue(o); }

		static void Set(object o, MemberInfo m, object v)
		{
			PropertyInfo p = m as PropertyInfo;
			if (p != null) p.SetValue(o, v, null); else ((FieldInfo)m).SetValue(o, v);
		}

		static object Lerp(object a, object b, float t)
		{
			if (a is float) return (float)a + (System.Convert.ToSingle(b) - (float)a) * t;
			if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
			// Only float and Vector3 members move in this stub; any other type keeps its start
			// value and then jumps to the end value when the tween completes, whereas HOTween also
			// interpolates types such as Color and Vector2.
			return t >= 1f ? b : a;
		}
	}
}
