// Stand-in for the Android Native plugin's Google Play saved games: the public static list `snapshots` is the cloud,
// the server side: it outlives Engine.Reset and a restart of the game (kept in a JSON file, path from the setting
// CLOUD_PATH, else cloud.json in the working folder), and tests may put snapshots in; a second snapshot with the
// same title is a conflict.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public enum AndroidDialogResult { YES }

public class GP_SnapshotMeta {
	public string Title;
	public string Description;
	public string CoverImageUrl = "";
	public long LastModifiedTimestamp;
}

public class GP_Snapshot {
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public string stringData;
	public byte[] bytes;
}

public class GP_SpanshotLoadResult : GooglePlayResult {
	public GP_Snapshot Snapshot;

	public GP_SpanshotLoadResult(bool isSuccess, string message, GP_Snapshot snapshot) : base(isSuccess, message) {
		Snapshot = snapshot;
	}
}

public class GP_SnapshotConflict {
	public GP_Snapshot Snapshot;
	public GP_Snapshot ConflictingSnapshot;

	public void Resolve(GP_Snapshot chosen) {
		List<GP_Snapshot> all = GooglePlaySavedGamesManager.snapshots;
		all.RemoveAll(s => s.meta.Title == chosen.meta.Title);
		all.Add(chosen);
		GooglePlaySavedGamesManager.Store();
	}
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager> {
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SnapshotConflict> ActionConflict;
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

	static List<GP_Snapshot> cloud;
	public static List<GP_Snapshot> snapshots {
		get {
			string path = Path();
			cloud ??= File.Exists(path) ? JsonConvert.DeserializeObject<List<GP_Snapshot>>(File.ReadAllText(path)) : new List<GP_Snapshot>();
			return cloud;
		}
	}
	public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();

	/// <summary>
	/// The cover image and played time are ignored here; the plugin stores them in the snapshot's
	/// metadata.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data, long playedTime) {
		GP_Snapshot s = new GP_Snapshot { stringData = data, bytes = Encoding.UTF8.GetBytes(data) };
		s.meta.Title = name;
		s.meta.Description = description;
		s.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		Debug.Log("Saved game " + name + " (" + description + ")");
		int i = snapshots.FindIndex(x => x.meta.Title == name);
		if (i >= 0) {
			snapshots[i] = s;
		} else {
			snapshots.Add(s);
		}
		Store();
		Later(() => ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(true, "snapshot saved", s)));
	}

	/// <summary>
	/// Empty here; the plugin opens Google Play's saved-games screen.
	/// </summary>
	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete) {
	}

	public void LoadAvailableSavedGames() {
		Later(() => {
			AvailableGameSaves.Clear();
			List<GP_Snapshot> newest = new List<GP_Snapshot>(snapshots);
			newest.Sort((a, b) => b.meta.LastModifiedTimestamp.CompareTo(a.meta.LastModifiedTimestamp));
			foreach (GP_Snapshot s in newest) {
				if (!AvailableGameSaves.Exists(m => m.Title == s.meta.Title)) {
					AvailableGameSaves.Add(s.meta);
				}
			}
			ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult(true, AvailableGameSaves.Count + " saved games"));
		});
	}

	/// <summary>
	/// Here a conflict comes only from two same-titled snapshots in the list, which
	/// CreateNewSnapshot and Resolve never leave; on Google Play it comes from writes made by
	/// different devices.
	/// </summary>
	public void LoadSpanshotByName(string name) {
		Later(() => {
			List<GP_Snapshot> found = snapshots.FindAll(s => s.meta.Title == name);
			if (found.Count > 1) {
				ActionConflict?.Invoke(new GP_SnapshotConflict { Snapshot = found[0], ConflictingSnapshot = found[1] });
			} else if (found.Count == 1) {
				ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(true, "snapshot loaded", found[0]));
			} else {
				ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(false, "no snapshot " + name, null));
			}
		});
	}

	static string Path() {
		string p = Environment.GetEnvironmentVariable("CLOUD_PATH");
		return string.IsNullOrEmpty(p) ? System.IO.Path.Combine(Directory.GetCurrentDirectory(), "cloud.json") : p;
	}

	internal static void Store() {
		File.WriteAllText(Path(), JsonConvert.SerializeObject(snapshots));
	}

	void OnDestroy() {
		ActionGameSaveLoaded = null;
		ActionGameSaveResult = null;
		ActionConflict = null;
		ActionAvailableGameSavesLoaded = null;
	}
}
