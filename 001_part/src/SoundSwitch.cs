/*
 * A button that plays a sound effect after a delay and fires a camera effect when the sound
 * starts. Trigger restarts both timers and enters DELAY. Update then moves a one-shot sound from
 * DELAY to END, or a loop to PLAYING until playTime has passed.
 */
using UnityEngine;

public class SoundSwitch : ButtonBase
{
	[SerializeField]
	private string seName;
	[SerializeField]
	private float delayTime;
	[SerializeField]
	private bool isLoop;

	private enum SE_PLAY_STEP : byte {
		WAIT,
		DELAY,
		PLAYING,
		END
	}
	private SE_PLAY_STEP playStep;

	private float delayTimer;

	[SerializeField]
	private float playTime = 1.0f;
	private float playTimer = 0.0f;

	[SerializeField]
	private GameControlEffectManager.EffectID cameraEffect = GameControlEffectManager.EffectID.NONE;

	protected override void Trigger( ButtonType option )
	{
		delayTimer = delayTime;
		playTimer = playTime;
		playStep = SE_PLAY_STEP.DELAY;
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
		
		switch( playStep ){
		case SE_PLAY_STEP.DELAY:
			delayTimer -= Time.deltaTime;
			if( delayTimer < 0.0f ){
				if( isLoop ){
					AddAudioSourceLoop();
					SoundControl.PlaySE_Loop( seName, this );
					// A loop with playTime of zero or below goes straight to END and is not
					// stopped by this switch.
					playStep = (playTime>0.0f) ? SE_PLAY_STEP.PLAYING : SE_PLAY_STEP.END;
				}else{
					AddAudioSource();
					SoundControl.PlaySE( seName, this, float.MaxValue );
					playStep = SE_PLAY_STEP.END;
				}
				GameSystem.SetGameControlEffect( cameraEffect, null );
			}
			break;
		case SE_PLAY_STEP.PLAYING:
			playTimer -= Time.deltaTime;
			if( playTimer < 0.0f ){
				SoundControl.StopSE_Loop( this, 0.5f );
				playStep = SE_PLAY_STEP.END;
			}
			break;
		}
	}
}
