// The start: plays the Unity player's part. Builds the Splash scene, runs the player loop at 30 frames a
// second of game time and reads a player's typed commands from standard input, one a line (see Player).
using System;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Player.Start();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			string output = Player.Do(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		if (!Engine.quitRequested) Engine.Quit();
	}
}
