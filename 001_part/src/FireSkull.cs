/*
 * A fire that breaks on its first water hit. It shows the broken child, hides the normal one,
 * turns off its collider and plays the break animation. Hits after that are ignored.
 */
using UnityEngine;

/// <summary>
/// ファイヤースカルクラス
/// </summary>
public class FireSkull : FireController
{
	public override void HitWater( GameObject hitObject )
	{
		if( enableFire )
		{
			base.HitWater( hitObject );

			foreach( Transform child in transform )
			{
				if( child.gameObject.name == "break00" )
				{
					child.gameObject.SetActive( true ); // 壊れた方をON
				}
				else if( child.gameObject.name == "normal" )
				{
					child.gameObject.SetActive( false );
				}
			}
			collider.enabled = false;
			animation.Play( "break" );
		}
	}
}
