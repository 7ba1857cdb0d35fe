// Stand-in for UnityEngine.Input and Touch (Unity engine): acceleration and key presses that the host sets (there is no
// touch screen, so touches is empty); a pressed key reads as GetKeyDown during the next frame only.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static Vector3 acceleration { get; private set; }
		public static Touch[] touches { get; } = new Touch[0];
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		public static void SetAcceleration(Vector3 value) => acceleration = value;
		public static void PressKey(KeyCode key) => pressed.Add(key);

		internal static void NextFrame() {
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset() {
			pressed.Clear();
			down.Clear();
			acceleration = Vector3.zero;
		}
	}
}
