// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int/float/string values kept in a JSON file (path from the
// setting PLAYERPREFS_PATH, else playerprefs.json in the working folder), read on first use, written on Save and on quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> data;

		static string path {
			get {
				string p = System.Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json") : p;
			}
		}

		static Dictionary<string, object> values {
			get {
				if (data == null) Load();
				return data;
			}
		}

		internal static void Load() {
			data = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (KeyValuePair<string, JToken> kv in JObject.Parse(File.ReadAllText(path))) {
				data[kv.Key] = kv.Value.Type switch {
					JTokenType.Integer => (int)kv.Value,
					JTokenType.Float => (float)kv.Value,
					_ => (string)kv.Value,
				};
			}
		}

		public static void Save() {
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> kv in values) o[kv.Key] = JToken.FromObject(kv.Value);
			// Save writes every key to one JSON file at path, while Unity keeps PlayerPrefs in the
			// platform's own store, such as the registry or a plist.
			File.WriteAllText(path, o.ToString());
		}

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) ? v is float f ? f : v is int i ? i : defaultValue : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value ?? "";
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();
	}
}
