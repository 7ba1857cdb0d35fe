// Stand-in for UnityEngine.GameObject and SendMessageOptions (Unity engine): components, active state with
// Awake/OnEnable/OnDisable on changes, lookup by name or path, messages by method name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, dontDestroy;
		bool active = true;

		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get => active; internal set => active = value; }
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) {
				Engine.behaviours.Add(mb);
				Engine.Activate(mb);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default;
		}
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			Collect(includeInactive, found);
			return found.ToArray();
		}
		void Collect<T>(bool includeInactive, List<T> found) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) {
				if (c is T t) found.Add(t);
			}
			foreach (Transform child in transform.children) child.gameObject.Collect(includeInactive, found);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (!(c is MonoBehaviour mb)) continue;
				Type t = mb.GetType();
				var m = value != null ? Engine.FindMethod(t, methodName, 1) ?? Engine.FindMethod(t, methodName, 0) : Engine.FindMethod(t, methodName, 0) ?? Engine.FindMethod(t, methodName, 1);
				if (m == null) continue;
				received = true;
				Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Engine.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			bool fromRoot = parts[0] == "";
			string first = fromRoot ? parts[1] : parts[0], rest = string.Join("/", parts, fromRoot ? 2 : 1, parts.Length - (fromRoot ? 2 : 1));
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (go.destroyed || go.name != first || !go.activeInHierarchy || (fromRoot && go.transform.parent != null)) continue;
				Transform t = rest == "" ? go.transform : go.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
