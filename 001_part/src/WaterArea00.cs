/*
 * Turns the player's water effect on when the player enters this sensor and off when the player
 * leaves.
 */
using UnityEngine;

public class WaterArea00 : EventPlayerSensor
{
    protected override void OnTriggerEnterPlayer(Collider other)
    {
        GameControl.GetInstance.Player.SetEffectWater(true);
    }

    protected override void OnTriggerExitPlayer(Collider other)
    {
        GameControl.GetInstance.Player.SetEffectWater(false);
    }
}
