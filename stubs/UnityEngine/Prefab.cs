// Stand-in for Unity's prefab assets and the clone behind Object.Instantiate (Unity engine). A prefab file is JSON
// {"components": {"TypeName": {"field": value}}, "children": {"childName": {...}}, "active": false?}; Load builds it into
// an inactive template (no Awake), fills reference fields left null with placeholder children ({} for an asset field such
// as a Material gives a blank instance), and Clone deep-copies a hierarchy: new components, serialized fields copied,
// references inside the copied tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
	internal static class Prefab {
		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> gameTypes = new Dictionary<Type, bool>();
		static Dictionary<string, Type> types;
		static MetadataReaderProvider pdb;

		internal static GameObject Clone(GameObject original) => Engine.Deferred(() => {
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject root = Copy(original, map, pairs);
			root.name = original.name + "(Clone)";
			// The clone is placed at the original's world position, as in Unity. It keeps the
			// original's local rotation, set in Copy, whereas Unity's Instantiate gives the clone
			// the original's world rotation.
			root.transform.localPosition = original.transform.position;
			foreach ((Component from, Component to) in pairs) {
				foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
				if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
			}
			return root;
		});

		static GameObject Copy(GameObject from, Dictionary<object, object> map, List<(Component, Component)> pairs) {
			GameObject go = new GameObject(from.name) { activeSelf = from.activeSelf };
			Transform t = go.transform;
			map[from] = go;
			map[from.transform] = t;
			t.localPosition = from.transform.localPosition;
			t.localEulerAngles = from.transform.localEulerAngles;
			t.localScale = from.transform.localScale;
			foreach (Component c in from.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = n;
				pairs.Add((c, n));
				go.Attach(n);
			}
			foreach (Transform child in from.transform.children) Copy(child.gameObject, map, pairs).transform.SetParent(t, false);
			return go;
		}

		static object CopyValue(object v, Dictionary<object, object> map) {
			switch (v) {
			case Object o:
				return map.TryGetValue(o, out object copy) ? copy : o;
			case Array a:
				Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
				return array;
			case IList l:
				IList list = (IList)Activator.CreateInstance(l.GetType());
				foreach (object x in l) list.Add(CopyValue(x, map));
				return list;
			// A plain serializable object that is neither a Unity Object nor a list is handed over
			// as the same instance, so the clone and the template share it. Unity's Instantiate
			// gives the clone its own copy of such serialized values.
			default:
				return v;
			}
		}

		// The fields Unity serializes (public or [SerializeField]; also public auto-properties, which stand-ins use).
		static FieldInfo[] Fields(Type type) {
			if (fields.TryGetValue(type, out FieldInfo[] found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Component); t = t.BaseType) {
				list.AddRange(t.GetFields(All).Where(f => !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType)
					&& (f.IsPublic || f.IsDefined(typeof(SerializeField)) || (f.Name.EndsWith(">k__BackingField")
						&& t.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), All)?.SetMethod?.IsPublic == true))));
			}
			return fields[type] = list.ToArray();
		}

		static bool Serializable(Type t) {
			Type e = Element(t);
			if (e != null) return !e.IsArray && Element(e) == null && Serializable(e);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.Assembly == typeof(Object).Assembly && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false)) && !typeof(Delegate).IsAssignableFrom(t));
		}

		static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		internal static GameObject Load(string file, string name) {
			GameObject root = new GameObject(name) { isAsset = true };
			List<(GameObject, JObject)> nodes = new List<(GameObject, JObject)>();
			HashSet<(Component, FieldInfo)> given = new HashSet<(Component, FieldInfo)>();
			Build(root, JObject.Parse(File.ReadAllText(file)), nodes);
			foreach ((GameObject go, JObject node) in nodes) {
				if (!(node["components"] is JObject cs)) continue;
				foreach (KeyValuePair<string, JToken> p in cs) {
					Component c = go.components.Find(x => x.GetType() == FindType(p.Key));
					foreach (KeyValuePair<string, JToken> v in (JObject)p.Value) Set(c, v.Key, v.Value, root, given);
				}
			}
			Fill(root, given);
			return root;
		}

		static void Build(GameObject go, JObject node, List<(GameObject, JObject)> nodes) {
			if ((bool?)node["active"] == false) go.activeSelf = false;
			if (node["components"] is JObject cs) {
				foreach (KeyValuePair<string, JToken> p in cs) {
					Type t = FindType(p.Key);
					if (t != typeof(Transform)) go.AddComponent(t);
				}
			}
			nodes.Add((go, node));
			if (node["children"] is JObject children) {
				foreach (KeyValuePair<string, JToken> p in children) Build(Child(go, p.Key), (JObject)p.Value, nodes);
			}
		}

		static Type FindType(string name) {
			types ??= typeof(Object).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.OrderBy(t => t.Namespace != null).First());
			return types.TryGetValue(name, out Type type) ? type : throw new InvalidDataException("Prefab: no component type " + name);
		}

		static void Set(Component c, string name, JToken value, GameObject root, HashSet<(Component, FieldInfo)> given) {
			FieldInfo f = Fields(c.GetType()).FirstOrDefault(x => x.Name == name || x.Name == "<" + name + ">k__BackingField");
			PropertyInfo p = f == null ? c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
			if (f == null && p?.SetMethod?.IsPublic != true) throw new InvalidDataException("Prefab: " + c.GetType().Name + " has no field " + name);
			object v = Value(value, f?.FieldType ?? p.PropertyType, root, c.gameObject, name);
			if (f != null) f.SetValue(c, v);
			else p.SetValue(c, v);
			given.Add((c, f));
		}

		static object Value(JToken token, Type t, GameObject root, GameObject holder, string field) {
			if (token.Type == JTokenType.Null) return null;
			if (token is JObject && !IsRef(t) && typeof(Object).IsAssignableFrom(t)) return Activator.CreateInstance(t, true);
			if (IsRef(t) && token.Type == JTokenType.String) {
				string path = (string)token;
				GameObject go = path == "" ? root : root.transform.Find(path)?.gameObject;
				return go == null ? throw new InvalidDataException("Prefab " + root.name + ": no child " + path) : Ref(go, t);
			}
			Type e = Element(t);
			if (e != null) {
				List<object> items = token.Type == JTokenType.Integer && typeof(Object).IsAssignableFrom(e)
					? Enumerable.Range(0, (int)token).Select(i => IsRef(e) ? Ref(Child(holder, field + i), e) : Activator.CreateInstance(e, true)).ToList()
					: token.Select(x => Value(x, e, root, holder, field)).ToList();
				return Collection(t, e, items);
			}
			if (t.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(t, (string)token, true) : Enum.ToObject(t, (int)token);
			if (t.IsPrimitive || t == typeof(string)) return token.ToObject(t);
			if (token is JArray a) {
				float[] n = a.Select(x => (float)x).ToArray();
				if (t == typeof(Quaternion) && n.Length == 3) return Quaternion.Euler(n[0], n[1], n[2]);
				object o = t == typeof(Color) ? Color.white : Activator.CreateInstance(t);
				FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				for (int i = 0; i < n.Length; i++) fs[i].SetValue(o, Convert.ChangeType(n[i], fs[i].FieldType));
				return o;
			}
			MethodInfo op = t.GetMethod("op_Implicit", new[] { typeof(int) });
			return op != null ? op.Invoke(null, new object[] { (int)token }) : throw new InvalidDataException("Prefab: can't set " + field + " from " + token);
		}

		static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

		static object Ref(GameObject go, Type t) => t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);

		static GameObject Child(GameObject parent, string name) {
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static object Collection(Type t, Type e, List<object> items) {
			IList c = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < items.Count; i++) {
				if (t.IsArray) c[i] = items[i];
				else c.Add(items[i]);
			}
			return c;
		}

		// Like Unity's serializer: no null strings or collections. Reference fields left null (and not set to null in the
		// file) get a placeholder child (a game class already in the tree is used instead); placeholders get their own, one level deep.
		static void Fill(GameObject root, HashSet<(Component, FieldInfo)> given) {
			Queue<(Component, int)> work = new Queue<(Component, int)>(root.GetComponentsInChildren<Component>(true).Select(c => (c, 0)));
			while (work.Count > 0) {
				(Component c, int depth) = work.Dequeue();
				foreach (FieldInfo f in Fields(c.GetType())) {
					Type t = f.FieldType;
					if (f.GetValue(c) != null || given.Contains((c, f))) continue;
					if (t == typeof(string)) {
						f.SetValue(c, "");
					} else if (Element(t) != null) {
						f.SetValue(c, Collection(t, Element(t), new List<object>()));
					} else if (depth < 2 && (t == typeof(GameObject) || t == typeof(Transform))) {
						f.SetValue(c, Ref(Child(c.gameObject, f.Name), t));
					} else if (depth < 2 && IsRef(t) && !t.IsAbstract && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)) {
						Component found = IsGame(t) ? root.GetComponentsInChildren<Component>(true).FirstOrDefault(t.IsInstanceOfType) : null;
						if (found == null) {
							found = Child(c.gameObject, f.Name).AddComponent(t);
							work.Enqueue((found, depth + 1));
						}
						f.SetValue(c, found);
					}
				}
			}
		}

		// A game class is a MonoBehaviour from src/ (global namespace, source file not under stubs/ per the PDB).
		static bool IsGame(Type t) {
			if (gameTypes.TryGetValue(t, out bool game)) return game;
			game = typeof(MonoBehaviour).IsAssignableFrom(t) && t.Namespace == null;
			string file = Path.ChangeExtension(t.Assembly.Location, ".pdb");
			if (game && pdb == null && File.Exists(file)) {
				using FileStream s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
				pdb = MetadataReaderProvider.FromPortablePdbStream(s, MetadataStreamOptions.PrefetchMetadata);
			}
			if (game && pdb != null) {
				MetadataReader r = pdb.GetMetadataReader();
				foreach (MethodBase m in t.GetMethods(All).Concat<MethodBase>(t.GetConstructors(All))) {
					foreach (SequencePoint sp in r.GetMethodDebugInformation(MetadataTokens.MethodDefinitionHandle(m.MetadataToken & 0xFFFFFF)).GetSequencePoints()) {
						game = !r.GetString(r.GetDocument(sp.Document).Name).Replace('\\', '/').Contains("/stubs/");
						return gameTypes[t] = game;
					}
				}
			}
			return gameTypes[t] = game;
		}
	}
}
