using System;
using System.IO;
using UnityEngine;

// Starts the game as host/ does, for a new player (an empty PlayerPrefs file of the test's own, no cloud saves), and types
// the player's commands.
public static class Play {
	// Nothing listens there: without the server stand-in every request is refused and the game takes its
	// offline path, and no test leaves this machine.
	public const string Offline = "http://127.0.0.1:9";

	static Play() {
		if (Environment.GetEnvironmentVariable("WWW_SERVER") == null) Environment.SetEnvironmentVariable("WWW_SERVER", Offline);
	}

	public static string prefsPath;

	public static void NewPlayer() {
		prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
		Environment.SetEnvironmentVariable("CLOUD_PATH", Path.ChangeExtension(prefsPath, ".cloud.json"));
		GooglePlaySavedGamesManager.snapshots.Clear();
		Player.Start();
	}

	// Starts again with the same PlayerPrefs file, as after a quit.
	public static void Restart() {
		Player.Start();
	}

	// A new player on the main menu.
	public static void ToMain() {
		NewPlayer();
		Do("wait 10");
	}

	public static string Do(string line) {
		return Player.Do(line);
	}

	public static string Screen() {
		return Player.Screen();
	}
}
