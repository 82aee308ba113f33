/*
 * Breaks a tower in two animation stages: TriggerEnter plays break01, and Update waits for it to
 * finish before playing break02 and calling SetBreak.
 */
using UnityEngine;

public class PMechTower : ReactionObjectBase
{
	private bool	breakWait		= false;
	
	void	Start()
	{
        // Set before base.Start so the base sees it during its own setup.
        this.isCutAnime     = true;
		base.Start();
	}
	
	void	Update()
	{
		base.Update();
		
		if( breakWait ) {
			// 再生終了中.
			if( !animation.IsPlaying( "break01" ) ) {
				// 再生終了検出.
				animation.Play( "break02" );
                SetBreak();
				breakWait		= false;
			}
		}
	}
	
    public override void TriggerEnter(ButtonType option)
	{
        animation.Play( "break01" );
       	breakWait		= true;
	}
}
