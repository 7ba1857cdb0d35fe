// Stand-in for the Android Native plugin's event dispatcher and SA_Singleton base (UnionAssets.FLE):
// named events with listeners taking no argument or a CEvent, and lazily created persistent singletons.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE {
	public class CEvent {
		public object data;
	}

	public class EventDispatcher : MonoBehaviour {
		Dictionary<string, List<Action>> plain = new Dictionary<string, List<Action>>();
		Dictionary<string, List<Action<CEvent>>> withEvent = new Dictionary<string, List<Action<CEvent>>>();

		static List<L> Listeners<L>(Dictionary<string, List<L>> map, string name) {
			List<L> list;
			if (!map.TryGetValue(name, out list)) {
				list = new List<L>();
				map[name] = list;
			}
			return list;
		}

		public void addEventListener(string name, Action listener) {
			Listeners(plain, name).Add(listener);
		}

		public void addEventListener(string name, Action<CEvent> listener) {
			Listeners(withEvent, name).Add(listener);
		}

		public void removeEventListener(string name, Action listener) {
			Listeners(plain, name).Remove(listener);
		}

		public void removeEventListener(string name, Action<CEvent> listener) {
			Listeners(withEvent, name).Remove(listener);
		}

		public void dispatchEvent(string name, object data = null) {
			CEvent e = new CEvent { data = data };
			foreach (Action<CEvent> l in Listeners(withEvent, name).ToArray()) {
				l(e);
			}
			foreach (Action l in Listeners(plain, name).ToArray()) {
				l();
			}
		}
	}
}

public class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : MonoBehaviour {
	static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	public static bool IsDestroyed {
		get { return _instance == null; }
	}

	// Answers of the service arrive on the next frame, as from a real asynchronous service.
	protected void Later(Action answer) {
		StartCoroutine(NextFrame(answer));
	}

	IEnumerator NextFrame(Action answer) {
		yield return null;
		answer();
	}
}
