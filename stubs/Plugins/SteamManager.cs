// Stand-in for Steamworks.NET's SteamManager: no Steam client runs here, so Steam is never initialized.
using UnityEngine;

public class SteamManager : MonoBehaviour {
	public static bool Initialized { get { return false; } }
}
