// Stand-in for HOTween v1 (Holoville.HOTween): HOTween.To/Shake/GetTweenersByTarget and Tweener. A tween sets
// fields or properties of its target by name (float, int, Vector3, Color, and a Vector3 onto a Quaternion as
// Euler angles). A hidden DontDestroyOnLoad GameObject, made on the first tween, advances every tween from
// its Update with Time.deltaTime, so Time.timeScale 0 stops them.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Holoville.HOTween {
	public static class HOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();
		static Runner runner;

		sealed class Runner : MonoBehaviour {
			void Update() {
				foreach (Tweener t in tweens.ToArray()) t.Update(Time.deltaTime);
			}
		}

		public static Tweener To(object target, float duration, TweenParms parms) => Add(new Tweener(target, duration, parms, 0f));

		/// <summary>
		/// Amplitude is dropped in both overloads here; HOTween uses it to scale the shake.
		/// </summary>
		public static Tweener Shake(object target, float duration, string propName, object fromVal, float amplitude, float period) =>
			Shake(target, duration, new TweenParms().Prop(propName, fromVal), amplitude, period);

		// A From tween: starts at the given value and swings, damped, onto the current one.
		public static Tweener Shake(object target, float duration, TweenParms parms, float amplitude, float period) =>
			Add(new Tweener(target, duration, parms, period > 0f ? period : duration * 0.3f));

		/// <summary>
		/// includeNestedTweens is ignored here.
		/// </summary>
		public static List<Tweener> GetTweenersByTarget(object target, bool includeNestedTweens) => tweens.FindAll(t => t.target == target);

		static Tweener Add(Tweener t) {
			if (runner == null) {
				tweens.Clear();
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Remove(Tweener t) => tweens.Remove(t);
	}

	public class Tweener {
		sealed class PropTween {
			internal MemberInfo member;
			internal Type type;
			internal object value;
			internal bool relative;
			internal int axis = -1;
			internal EaseType? ease;
			internal float[] start, end;
		}

		internal readonly object target;
		readonly float duration, timeScale, shakePeriod;
		readonly EaseType ease;
		readonly TweenCallback onComplete, onStepComplete;
		readonly List<PropTween> props = new List<PropTween>();
		float delayLeft, elapsed;
		bool started, dead;

		internal Tweener(object target, float duration, TweenParms p, float shakePeriod) {
			this.target = target;
			this.duration = duration;
			this.shakePeriod = shakePeriod;
			timeScale = p.timeScale;
			ease = p.ease;
			delayLeft = p.delay;
			onComplete = p.onComplete;
			onStepComplete = p.onStepComplete;
			foreach (var (name, value, relative) in p.props) {
				MemberInfo m = Find(target.GetType(), name);
				if (m == null) {
					Debug.Log("HOTween: " + target.GetType().Name + " has no property " + name);
					continue;
				}
				PlugVector3Axis plug = value as PlugVector3Axis;
				props.Add(new PropTween {
					member = m, type = m is PropertyInfo pi ? pi.PropertyType : ((FieldInfo)m).FieldType, value = plug != null ? plug.value : value,
					relative = relative || plug != null && plug.relative, axis = plug != null ? plug.axis : -1, ease = plug?.ease
				});
			}
			if (shakePeriod > 0f) {
				Startup();
				Apply(0f);
			}
		}

		public void Complete() {
			if (dead) return;
			if (!started) Startup();
			Apply(1f);
			Kill();
			onStepComplete?.Invoke();
			onComplete?.Invoke();
		}

		public void Kill() {
			dead = true;
			HOTween.Remove(this);
		}

		internal void Update(float dt) {
			if (dead) return;
			if (target is Object o && o == null) {
				Kill();
				return;
			}
			dt *= timeScale;
			if (delayLeft > 0f) {
				delayLeft -= dt;
				if (delayLeft > 0f) return;
				dt = -delayLeft;
				delayLeft = 0f;
			}
			if (!started) Startup();
			elapsed += dt;
			if (elapsed >= duration) Complete();
			else Apply(elapsed / duration);
		}

		void Startup() {
			started = true;
			foreach (PropTween p in props) {
				float[] cur = Pack(Get(p)), to = (float[])cur.Clone(), arg = p.axis < 0 ? Pack(p.value) : null;
				for (int i = 0; i < cur.Length; i++) {
					if (p.axis >= 0 && p.axis != i) continue;
					float v = arg != null ? arg[i] : (float)p.value;
					to[i] = p.relative ? cur[i] + v : v;
				}
				p.start = shakePeriod > 0f ? to : cur;
				p.end = shakePeriod > 0f ? cur : to;
			}
		}

		void Apply(float t) {
			foreach (PropTween p in props) {
				float f = t >= 1f ? 1f : shakePeriod > 0f ? 1f - (float)(Math.Pow(2, -10 * t) * Math.Cos(2 * Math.PI * t * duration / shakePeriod)) : Ease(p.ease ?? ease, t);
				float[] v = p.axis < 0 ? new float[p.start.Length] : Pack(Get(p));
				for (int i = 0; i < v.Length; i++)
					if (p.axis < 0 || p.axis == i) v[i] = p.start[i] + (p.end[i] - p.start[i]) * f;
				if (p.member is PropertyInfo pi) pi.SetValue(target, Unpack(p.type, v));
				else ((FieldInfo)p.member).SetValue(target, Unpack(p.type, v));
			}
		}

		object Get(PropTween p) => p.member is PropertyInfo pi ? pi.GetValue(target) : ((FieldInfo)p.member).GetValue(target);

		static MemberInfo Find(Type t, string name) {
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (; t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanRead && p.CanWrite) return p;
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return f;
			}
			return null;
		}

		static float[] Pack(object v) {
			switch (v) {
				case Vector3 a: return new[] { a.x, a.y, a.z };
				case Color c: return new[] { c.r, c.g, c.b, c.a };
				case Quaternion q: return Pack(q.eulerAngles);
				default: return new[] { Convert.ToSingle(v) };
			}
		}

		static object Unpack(Type t, float[] v) {
			if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
			if (t == typeof(Color)) return new Color(v[0], v[1], v[2], v[3]);
			if (t == typeof(Quaternion)) return Quaternion.Euler(new Vector3(v[0], v[1], v[2]));
			if (t == typeof(int)) return (int)Math.Round(v[0]);
			return v[0];
		}

		static float Ease(EaseType e, float t) {
			const float s = 1.70158f * 1.525f;
			float u = 2 * t;
			switch (e) {
				case EaseType.EaseOutQuad: return t * (2 - t);
				case EaseType.EaseInCirc: return 1 - (float)Math.Sqrt(1 - t * t);
				case EaseType.EaseOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
				case EaseType.EaseInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - u, 3) / 2;
				case EaseType.EaseOutBounce: return Bounce(t);
				case EaseType.EaseInOutBounce: return t < 0.5f ? (1 - Bounce(1 - u)) / 2 : (1 + Bounce(u - 1)) / 2;
				case EaseType.EaseInOutBack: return u < 1 ? u * u * ((s + 1) * u - s) / 2 : ((u - 2) * (u - 2) * ((s + 1) * (u - 2) + s) + 2) / 2;
				// Ease types not listed fall back to linear here; HOTween gives each EaseType its
				// own curve.
				default: return t;
			}
		}

		static float Bounce(float t) {
			const float k = 7.5625f, d = 2.75f;
			if (t < 1 / d) return k * t * t;
			if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
			t -= 2.625f / d;
			return k * t * t + 0.984375f;
		}
	}
}
