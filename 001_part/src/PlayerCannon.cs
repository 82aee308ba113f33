/*
 * At Start the rest angle is angleList[0], so the list must not be empty. After the base update,
 * once the parent animation has stopped and the barrel is within 2 degrees, "ready" plays a single
 * time while a player is held.
 */
using UnityEngine;

public class PlayerCannon : PlayerCannonBase
{	
	[SerializeField]
	private float[] angleList;
	
	void Start()
	{
		base.Start();
		
		targetAngle = angleList[0];
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();

        ChangeAngleUpdate();
    }

    void ChangeAngleUpdate()
    {
        PlayerControl pc = GameControl.GetInstance.Player;
        if (!pc)
            return;

        if (this.transform.parent.gameObject.animation.isPlaying)
            return;

            float difAngle = Mathf.Abs( Mathf.DeltaAngle( this.transform.eulerAngles.z, targetAngle ) );
            if( difAngle < 2 && readyAnimeEnable == true && readyAnimeEnable == true )
            {
                readyAnimeEnable = false;
                if( holdPlayer )
                {
                    this.PlayAnime( "ready" );
                }
            }
    }
}
