// Stand-in for UnityEngine.Time (Unity engine): game time advanced by the engine loop's steps. Scaled time (timeScale)
// drives Update's deltaTime, Invoke and WaitForSeconds; realtimeSinceStartup is the sum of unscaled steps.
namespace UnityEngine {
	public static class Time {
		internal static double now, real;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup => (float)real;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			now += deltaTime;
			real += dt;
		}

		internal static void Reset() {
			now = real = 0;
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
