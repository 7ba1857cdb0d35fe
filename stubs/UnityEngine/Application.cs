// Stand-in for UnityEngine.Application (Unity engine): a Linux player with a network; LoadLevelAsync loads a
// scene through the builder registered with Engine.RegisterScene at the end of the frame; OpenURL is logged; Quit is logged
// and quits the player as Engine.Quit does (OnApplicationQuit, PlayerPrefs saved).
namespace UnityEngine {
	public static class Application {
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void LoadLevelAsync(string name) => Engine.pendingScene = name;

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		public static void Quit() {
			Debug.Log("Application.Quit");
			Engine.Quit();
		}
	}
}
