// Stand-in for the Unity engine: Application, AsyncOperation, Screen, Resolution, QualitySettings, Debug, SystemLanguage.
using System;
using System.IO;

namespace UnityEngine {
	public static class Application {
		/// <summary>Starts loading a level; it completes at the next frame (see Host).</summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { return Host.RequestLevel(levelName); }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>Ends the player loop (Host.QuitRequested).</summary>
		public static void Quit() { Host.QuitRequested = true; }
		public static string dataPath { get { return Path.Combine(Host.DataPath, "Data").Replace('\\', '/'); } }
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		/// <summary>Where saves are kept (WindowsSaveManager).</summary>
		public static string persistentDataPath { get { return Path.Combine(Host.DataPath, "Persistent").Replace('\\', '/'); } }
		public static int targetFrameRate { get; set; } = -1;
		internal static void Reset() {
			loadedLevelName = "";
			targetFrameRate = -1;
		}
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen {
		const int DefaultWidth = 1280, DefaultHeight = 720;
		public static int width { get; private set; } = DefaultWidth;
		public static int height { get; private set; } = DefaultHeight;
		/// <summary>The monitor's modes, smallest first.</summary>
		public static Resolution[] resolutions {
			get {
				return new[] { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } };
			}
		}
		/// <summary>The window mode is not kept: nothing reads it back.</summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
		internal static void Reset() { SetResolution(DefaultWidth, DefaultHeight, false); }
	}

	public static class QualitySettings {
		static int level = 3;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
		public static int GetQualityLevel() { return level; }
		internal static void Reset() { level = 3; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum SystemLanguage { English = 10 }
}
