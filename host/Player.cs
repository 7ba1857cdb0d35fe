using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

// What a player does to the game, one typed command at a time:
//   tap TARGET Method [arg]  SendMessage to the active object of that name (or path), or carrying a component of that type
//   tilt X                   the device's tilt (Input.acceleration.x)
//   key escape               the back key
//   pause / resume           the app goes to the background / comes back
//   wait SECONDS             the game runs on
//   screen                   the text of every visible label and the name of every open popup
//   quit                     the app is closed
public static class Player {
	public const float FrameTime = 1f / 30f;

	public static void Start() {
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene("Splash");
		Engine.Step(FrameTime);
	}

	public static string Do(string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		switch (words[0]) {
		case "tap":
			if (words.Length < 3) return "usage: tap TARGET Method [arg]";
			GameObject target = Find(words[1]);
			if (target == null) return "no active object " + words[1];
			if (words.Length > 3) target.SendMessage(words[2], Arg(words[3]));
			else target.SendMessage(words[2]);
			break;
		case "tilt":
			Input.SetAcceleration(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0f, 0f));
			break;
		case "key":
			if (words.Length < 2 || words[1] != "escape") return "usage: key escape";
			Input.PressKey(KeyCode.Escape);
			break;
		case "pause":
			Engine.SetPause(true);
			break;
		case "resume":
			Engine.SetPause(false);
			break;
		case "wait":
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture), FrameTime);
			return "";
		case "screen":
			return Screen();
		case "quit":
			Engine.Quit();
			return "";
		default:
			return "unknown command " + words[0];
		}
		Engine.Step(FrameTime);
		return "";
	}

	static object Arg(string word) {
		return int.TryParse(word, out int i) ? i : word;
	}

	public static GameObject Find(string name) {
		GameObject found = GameObject.Find(name);
		if (found != null) return found;
		foreach (Component c in Object.FindObjectsOfType<Component>()) {
			if (c.GetType().Name == name && c.gameObject.activeInHierarchy) return c.gameObject;
		}
		return null;
	}

	public static string Screen() {
		StringBuilder sb = new StringBuilder();
		foreach (Popup popup in Object.FindObjectsOfType<Popup>()) {
			sb.Append("[popup ").Append(popup.gameObject.name.Replace("(Clone)", "")).Append("]\n");
		}
		foreach (UILabel label in Object.FindObjectsOfType<UILabel>()) {
			if (string.IsNullOrEmpty(label.text) || label.alpha <= 0.01f) continue;
			sb.Append(label.gameObject.name).Append(": ").Append(label.text.Replace("\n", " ")).Append('\n');
		}
		return sb.ToString().TrimEnd('\n');
	}
}
