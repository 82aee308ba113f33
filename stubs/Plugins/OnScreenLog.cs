// Stand-in for the OnScreenLog debug overlay: each line goes to the log instead of the screen.
using UnityEngine;

public static class OnScreenLog {
	public static void Add(string msg) { Debug.Log(msg); }
}
