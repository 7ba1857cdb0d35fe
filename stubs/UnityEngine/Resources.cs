// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): Load(path) looks the path up case-insensitively under
// the output's Resources/ folder; .json/.txt give a TextAsset, .prefab an inactive template GameObject (see Prefab.cs),
// .png a Texture2D.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly string text;
		public TextAsset(string text) { this.text = text; }
		public override string ToString() => text;
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) {
			string key = path.ToLowerInvariant();
			if (cache.TryGetValue(key, out Object o) && !(o?.destroyed ?? false)) return o;
			string file = Locate(path), name = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file ?? "").ToLowerInvariant();
			o = file == null ? null : ext == ".prefab" ? Prefab.Load(file, name) : ext == ".png" ? WWW.Png(File.ReadAllBytes(file))
				: new TextAsset(File.ReadAllText(file)) { name = name };
			return cache[key] = o;
		}

		static string Locate(string path) {
			// Only the one Resources folder beside the build output is searched, whereas Unity
			// merges every folder named Resources among the project's assets.
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++) {
				dir = Array.Find(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], d => Path.GetFileName(d).Equals(parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			if (!Directory.Exists(dir)) return null;
			return Array.Find(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f).Equals(parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)
				&& Array.IndexOf(new[] { ".json", ".txt", ".prefab", ".png" }, Path.GetExtension(f).ToLowerInvariant()) >= 0);
		}
	}
}
