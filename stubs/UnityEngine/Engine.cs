// Stand-in for the Unity player loop (Unity engine): the static entry point the host and tests drive frame by frame,
// the lifecycle messages (Awake, OnEnable, Start followed by OnApplicationPause(false) as on a device, Update, LateUpdate,
// OnDisable, OnDestroy), the Invoke queue, coroutines, the destroy queue and scene loading through registered builders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int deferDepth;
		internal static string pendingScene;

		public static bool quitRequested { get; internal set; }

		public static void Reset() {
			for (int n = 0; n < 10 && objects.Exists(go => !go.destroyed && go.transform.parent == null && !go.isAsset); n++) {
				foreach (GameObject go in objects.ToArray()) {
					if (!go.destroyed && go.transform.parent == null && !go.isAsset) DestroyNow(go);
				}
			}
			foreach (GameObject go in objects) go.components.ForEach(Kill);
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pendingAwake.Clear();
			Resources.cache.Clear();
			deferDepth = 0;
			pendingScene = null;
			quitRequested = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>
		/// Called directly, this tears down the old objects and runs the builder at once; Unity's
		/// scene load completes in the next frame. A name left in pendingScene is loaded at the end
		/// of Step instead.
		/// </summary>
		public static void LoadScene(string name) {
			if (!scenes.TryGetValue(name, out Action build)) {
				LogError("Scene '" + name + "' couldn't be loaded: no builder registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && !go.isAsset && !go.dontDestroy) DestroyNow(go);
			}
			DestroyQueued();
			Deferred(build);
		}

		public static void Step(float dt) {
			Time.Advance(dt);
			Input.NextFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.live && !mb.started) Start(mb);
			}
			foreach (Invocation i in invokes.OrderBy(x => x.at).ToArray()) {
				if (i.cancelled || i.at > Time.now) continue;
				i.cancelled = true;
				invokes.Remove(i);
				if (i.target.destroyed) continue;
				MethodInfo m = FindMethod(i.target.GetType(), i.method, 0);
				if (m == null) LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.target, m, null);
			}
			// Coroutines resume here, before any Update of the frame; Unity resumes those waiting
			// on null or WaitForSeconds after all Update calls.
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && c.ready) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
			// Overlap checks run exactly once per Step whatever dt is; Unity steps physics at a
			// fixed interval, which can be zero or several times in one frame.
			PhysicsLoop.Simulate();
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!mb.live) continue;
				if (!mb.started) Start(mb);
				if (mb.live) Message(mb, "Update");
			}
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.live && mb.started) Message(mb, "LateUpdate");
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && c.wait is WaitForEndOfFrame) c.Advance();
			}
			DestroyQueued();
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
		}

		public static void Run(float seconds, float dt = 1f / 30f) {
			for (int i = (int)Math.Round(seconds / dt); i > 0; i--) Step(dt);
		}

		public static void SetPause(bool paused) => Broadcast("OnApplicationPause", paused);

		public static void Quit() {
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			quitRequested = true;
		}

		static void Broadcast(string message, object arg) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.destroyed || !mb.awoken || !mb.gameObject.activeInHierarchy) continue;
				MethodInfo m = FindMethod(mb.GetType(), message, arg == null ? 0 : 1);
				if (m != null) Call(mb, m, arg == null ? null : new[] { arg });
			}
		}

		static void Start(MonoBehaviour mb) {
			mb.started = true;
			// A Start declared to return IEnumerator is invoked but its result is dropped, so its
			// body never runs; Unity runs such a Start as a coroutine.
			Message(mb, "Start");
			MethodInfo m = FindMethod(mb.GetType(), "OnApplicationPause", 1);
			if (m != null && mb.live) Call(mb, m, new object[] { false });
		}

		// Runs build with Awake/OnEnable held back until everything it creates has its fields set.
		internal static T Deferred<T>(Func<T> build) {
			deferDepth++;
			T result;
			try {
				result = build();
			} finally {
				deferDepth--;
			}
			if (deferDepth == 0) {
				MonoBehaviour[] pending = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (MonoBehaviour mb in pending) Activate(mb);
			}
			return result;
		}
		static void Deferred(Action build) => Deferred(() => { build(); return 0; });

		internal static void Activate(MonoBehaviour mb) {
			if (deferDepth > 0) {
				pendingAwake.Add(mb);
				return;
			}
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) {
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy) {
				mb.live = true;
				Message(mb, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour mb) {
			if (!mb.live) return;
			mb.live = false;
			Message(mb, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool active) {
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour mb)) continue;
				if (active) {
					Activate(mb);
				} else {
					Deactivate(mb);
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
			}
		}

		static void DestroyQueued() {
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			invokes.RemoveAll(i => i.target.destroyed && (i.cancelled = true));
			coroutines.RemoveAll(c => c.done);
		}

		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject go) {
				List<Component> all = new List<Component>();
				Collect(go, all);
				foreach (Component c in all) {
					if (c is MonoBehaviour mb) Deactivate(mb);
				}
				foreach (Component c in all) {
					if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnDestroy");
				}
				go.transform.parent?.children.Remove(go.transform);
				foreach (Component c in all) Kill(c);
			} else if (o is Component c && !(c is Transform)) {
				if (c is MonoBehaviour mb) {
					Deactivate(mb);
					if (mb.awoken) Message(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				Kill(c);
			} else if (!(o is Component)) {
				o.destroyed = true;
			}
		}

		static void Collect(GameObject go, List<Component> all) {
			all.AddRange(go.components);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
		}

		static void Kill(Component c) {
			c.destroyed = true;
			if (c is Transform t) t.gameObject.destroyed = true;
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		internal static MethodInfo FindMethod(Type type, string name, int argc) {
			if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
			}
			return methods[(type, name, argc)] = found;
		}

		static void Message(MonoBehaviour mb, string name) {
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Call(mb, m, null);
		}

		internal static void Call(object target, MethodInfo m, object[] args) {
			try {
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				LogException(e);
			}
		}

		internal static void LogError(string message) => Console.Error.WriteLine(message);
		internal static void LogException(Exception e) => Console.Error.WriteLine(e);
	}
}
