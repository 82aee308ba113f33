// Stand-in for the Unity engine: Input (keys and axes fed by Host.SetKeys/PressKey/ReleaseKey/SetAxis).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Input {
		static readonly HashSet<KeyCode> fed = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		/// <summary>True the first frame the key is held.</summary>
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
		public static bool anyKeyDown { get { return held.Any(k => !previous.Contains(k)); } }
		/// <summary>
		/// An axis never set reads 0 here, where Unity throws an ArgumentException for a name not
		/// set up in its Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		/// <summary>No joystick is connected here.</summary>
		public static string[] GetJoystickNames() { return new string[0]; }

		internal static void SetHeld(KeyCode[] keys) { fed.Clear(); fed.UnionWith(keys); }
		internal static void Hold(KeyCode key, bool down) { if (down) fed.Add(key); else fed.Remove(key); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void BeginFrame() {
			previous = held;
			held = new HashSet<KeyCode>(fed);
		}
		internal static void Reset() {
			fed.Clear();
			held.Clear();
			previous.Clear();
			axes.Clear();
		}
	}
}
