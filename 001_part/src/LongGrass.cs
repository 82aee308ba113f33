/*
 * Makes grass shake with a rustle sound when a character enters its sensor area. Start adds the
 * audio source before base.Start, and the sensor base calls OnTriggerEnterCharactor on entry.
 */
using UnityEngine;

public class LongGrass : EventCharactorSensor 
{
	#region Private members.
	private Animator animator = null;

	#endregion	// Private members.
	
	protected void	Start ()
	{
        AddAudioSource();
		base.Start();
		
		animator = GetComponent<Animator>();
	}
	
	protected void	Update()
	{
		base.Update();
	}
	
	protected override void	OnTriggerEnterCharactor()
	{
		animator.SetTrigger("setShake");
		SoundControl.PlaySE("Rustle", this, float.MaxValue);
	}
	
}
