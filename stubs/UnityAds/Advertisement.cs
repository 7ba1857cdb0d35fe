// Stand-in for Unity Ads (UnityEngine.Advertisements): records what was asked in public static
// members and shows nothing; a show answers ShowResult.Failed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed }

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static string gameId;
		public static bool testMode;
		public static List<string> shownZones = new List<string>();

		public static bool isSupported {
			get { return true; }
		}

		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode) {
			gameId = appId;
			Advertisement.testMode = testMode;
		}

		public static bool isReady() {
			return gameId != null;
		}

		public static void Show(string zoneId, ShowOptions options) {
			shownZones.Add(zoneId);
			options?.resultCallback?.Invoke(ShowResult.Failed);
		}
	}
}
