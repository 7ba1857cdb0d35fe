using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

// Starts the game as host/ does, for a new player (an empty PlayerPrefs file of the test's own, no cloud saves), and types
// the player's commands.
public static class Play {
	// Nothing listens there: without the server stand-in every request is refused and the game takes its
	// offline path, and no test leaves this machine.
	public const string Offline = "http://127.0.0.1:9";

	static Play() {
		if (Environment.GetEnvironmentVariable("WWW_SERVER") == null) Environment.SetEnvironmentVariable("WWW_SERVER", Offline);
	}

	static readonly Uri server = new Uri(Environment.GetEnvironmentVariable("TEST_SERVER") ?? "http://127.0.0.1:8090");
	static Process own;

	// The web services' stand-in at TEST_SERVER (default http://127.0.0.1:8090, where .ci/run starts it; if nothing
	// answers there, stubs/Server is started here). WWW_SERVER points at it until the returned value is disposed, so
	// the other tests take the game's offline path.
	public static IDisposable Server() {
		if (own == null && !Answers()) {
			string repo = Path.GetDirectoryName(Dir());
			own = Process.Start(new ProcessStartInfo("dotnet", "run --project " + repo + "/stubs/Server -- " + server.Port) { RedirectStandardOutput = true });
			own.BeginOutputReadLine();
			AppDomain.CurrentDomain.ProcessExit += (s, e) => own.Kill(true);
			for (int i = 0; i < 600 && !Answers(); i++) Thread.Sleep(200);
		}
		Restore back = new Restore { before = Environment.GetEnvironmentVariable("WWW_SERVER") };
		Environment.SetEnvironmentVariable("WWW_SERVER", server.ToString());
		return back;
	}

	sealed class Restore : IDisposable {
		public string before;
		public void Dispose() => Environment.SetEnvironmentVariable("WWW_SERVER", before);
	}

	static string Dir([CallerFilePath] string file = "") => Path.GetDirectoryName(file);

	static bool Answers() {
		try {
			using TcpClient c = new TcpClient(server.Host, server.Port);
			return true;
		} catch (SocketException) {
			return false;
		}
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

	// A new player's first-run choices: English, then the job (two taps and yes).
	public static void Choose(int job) {
		Do("tap PopupSettingLanguage OnEnglish", "wait 1", "tap PopupJobSelect OnSelectJob" + job, "tap PopupJobSelect OnSelectJob" + job,
			"wait 1", "tap PopupMessage OnBtnYes", "wait 1");
	}

	// A new player on the main menu who made the first-run choices (offline no other popup opens).
	public static void ToMenu(int job = 1) {
		ToMain();
		Choose(job);
	}

	// From the main menu into a run: MainCityPage.ClickMode + mode (Hunt1, Daily ...), Engine Start, start items skipped;
	// a returning player (control chosen before) goes straight to the count.
	public static void Run(string mode, bool returning = true) {
		if (returning) PlayerPrefs.SetInt("SettingControl", (int)ControlType.TILTING);
		Do("tap MainCityPage ClickMode" + mode, "tap MainManager OnEngineStart", "tap PopupStartItem OnStart");
	}

	public static string Do(string line) {
		return Player.Do(line);
	}

	public static void Do(params string[] lines) {
		foreach (string line in lines) Player.Do(line);
	}

	public static string Message() {
		return Object.FindObjectOfType<PopupMessage>()?.messageLabel.text;
	}

	public static string Screen() {
		return Player.Screen();
	}
}
