// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialized; shows nothing, a show answers
// ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements {
	/// <summary>
	/// Unity Ads' ShowResult also has Finished and Skipped; this stub has only Failed.
	/// </summary>
	public enum ShowResult { Failed }

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static string gameId;

		public static bool isSupported {
			get { return true; }
		}

		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode) {
			gameId = appId;
		}

		public static bool isReady() {
			return gameId != null;
		}

		public static void Show(string zoneId, ShowOptions options) {
			options?.resultCallback?.Invoke(ShowResult.Failed);
		}
	}
}
