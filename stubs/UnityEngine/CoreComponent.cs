// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): component lookups on the owner,
// enabled with OnEnable/OnDisable, Invoke by method name on scaled time, coroutines.
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;

		public bool enabled {
			get => isEnabled;
			set {
				if (value == isEnabled) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken) {
					if (value) Engine.Activate(mb);
					else Engine.Deactivate(mb);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, live;

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Invocation { target = this, method = methodName, at = Time.now + time });
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName && (i.cancelled = true));

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Engine.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopAllCoroutines() {
			foreach (Coroutine c in Engine.coroutines) {
				if (ReferenceEquals(c.owner, this)) c.done = true;
			}
		}
	}

	sealed class Invocation {
		internal MonoBehaviour target;
		internal string method;
		internal double at;
		internal bool cancelled;
	}
}
