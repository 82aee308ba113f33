/*
 * Gives each UI manager its own UIMonopoly, created at construction.
 */
using UnityEngine;

public class UIManagerBase : GfMonoBehaviour {

	protected UIMonopoly uiMonopoly = new UIMonopoly();
}
