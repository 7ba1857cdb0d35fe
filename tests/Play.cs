using System;
using System.IO;
using UnityEngine;

// Starts the game as host/ does, for a new player (an empty PlayerPrefs file of the test's own, no cloud saves), and types
// the player's commands.
public static class Play {
	public static string prefsPath;

	public static void NewPlayer() {
		prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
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
