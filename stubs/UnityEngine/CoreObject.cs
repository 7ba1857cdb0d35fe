// Stand-in for UnityEngine.Object (Unity engine): a destroyed object compares equal to null; Instantiate, Destroy,
// DontDestroyOnLoad and the FindObject(s)OfType lookups over the active objects of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) {
			if (original is GameObject go) return Prefab.Clone(go);
			if (original is Component c) return Prefab.Clone(c.gameObject).components[c.gameObject.components.IndexOf(c)];
			return (Object)original.MemberwiseClone();
		}

		public static void Destroy(Object obj) {
			if ((object)obj != null) Engine.destroyQueue.Add(obj);
		}
		public static void DestroyObject(Object obj) => Destroy(obj);

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object here marks its whole root as kept across scene loads; Unity applies
			// DontDestroyOnLoad only to root objects and logs a warning for a child.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) {
			foreach (Object o in Find(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => new List<Object>(Find(typeof(T))).ConvertAll(o => (T)o).ToArray();

		static IEnumerable<Object> Find(Type type) {
			for (int i = 0; i < Engine.objects.Count; i++) {
				GameObject go = Engine.objects[i];
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				for (int j = 0; j < go.components.Count; j++) {
					if (type.IsInstanceOfType(go.components[j])) yield return go.components[j];
				}
			}
		}
	}
}
