// Stand-in for UnityEngine platform types (Unity engine): Debug, Screen, SystemInfo, QualitySettings, small enums and attributes.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen {
		/// <summary>
		/// Width and height are fixed at 1280 by 720; Unity reports the actual screen or window
		/// size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public enum DeviceType { Desktop }

	public static class SystemInfo {
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static int graphicsMemorySize => 512;
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
	}

	public static class QualitySettings {
		public static int pixelLightCount { get; set; }
	}

	public enum RuntimePlatform { WindowsEditor = 7, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public enum TextAnchor { MiddleLeft, MiddleCenter }

	public enum KeyCode { Escape = 27 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
