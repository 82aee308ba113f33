/*
 * While the player is inside the sensor, sets the chosen camera effect every intervalTimeMax
 * seconds.
 */
using UnityEngine;

public class CameraShakeArea : EventPlayerSensor
{
    float intervalTime;
	[SerializeField]
	float intervalTimeMax = 0.5f;
    bool isIn;
    [SerializeField]
	GameControlEffectManager.EffectID effectID = GameControlEffectManager.EffectID.CameraShakeSL;

    protected override void OnTriggerEnterPlayer(Collider other)
    {
        isIn = true;
    }

    protected override void OnTriggerExitPlayer(Collider other)
    {
        isIn = false;
    }
	
    protected new void Update()
    {
        base.Update();

        if (isIn == true)
        {
            // intervalTime starts at 0 and is not reset on exit, so the first effect fires on the
            // first frame inside and a re-entry resumes the countdown left over.
            intervalTime -= Time.deltaTime;
            if (intervalTime <= 0f)
            {
                intervalTime = intervalTimeMax;
                GameSystem.gameControlEffectManager.SetEffect(effectID);
            }
        }
    }
}
