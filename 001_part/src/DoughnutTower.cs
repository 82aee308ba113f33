/*
 * Breaks all child doughnuts at most once. The first call frees every Doughnut below this object
 * and plays a sound, and isOnce makes repeated calls from the pieces do nothing.
 */
using UnityEngine;

/// <summary>
/// ドーナツタワー
/// </summary>
public class DoughnutTower : GfMonoBehaviour
{
	private bool		isOnce;

	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public void SetTowerBreak()
	{
		if( isOnce == false )
		{
			Doughnut[] doughunut = gameObject.GetComponentsInChildren<Doughnut>();
			foreach( Doughnut donut in doughunut ){ donut.SetTowerBreak( gameObject ); }

			SoundControl.PlaySE( "Donuts" );
			isOnce = true;
		}
	}
}
