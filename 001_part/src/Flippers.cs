using UnityEngine;

/// <summary>
/// Takes the player handed over by a flipper part and runs the inherited OnTop reaction for it.
/// </summary>
public class Flippers : SpringObjectBase
{
	public void CollidePlayer( CharacterBase player )
	{
		collideCharacter = player;
		OnTop();
	}
}
