/*
 * Sets up a mecha trooper through the shared base, using its own ID.
 */
using UnityEngine;

public class M21_MechaTrooper3 : M_MechaTrooperBase
{
	// Use this for initialization
	private void Start ()
	{
		base.Start();
		InitializeMechaTrooperBase (CharacterBase.CHARACTER_ID.M21_MECHATROOPER3);
	}
}
