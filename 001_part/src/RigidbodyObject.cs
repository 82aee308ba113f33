/*
 * A physics object that draws its number on screen and removes itself. Once it stops rising,
 * touching a collider that has no rigidbody and is not a character erases it. If it is falling
 * fast at that moment, it bounces instead. It is also destroyed below y −300.
 */
using UnityEngine;

public class RigidbodyObject : GfMonoBehaviour
{
	int number;
	bool erasable = false;
	
	public int Number
	{
		get{ return number; }
		set{ number = value; }
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( erasable && !other.rigidbody && !CharacterBase.GetCharacterBase(other.gameObject) ) {
			if ( -10.0f < rigidbody.velocity.y ) {
				UnityEngine.Object.Destroy( gameObject );
			} else {
				// Example: falling at −20, it bounces up at 12 with X and Z zeroed, and cannot be
				// erased until it stops rising again.
				rigidbody.velocity = new Vector3( 0, -rigidbody.velocity.y * 0.6f );
				erasable = false;
			}
		}
	}
	
	void Update()
	{
		if ( rigidbody.velocity.y <= 0 ) {
			if ( !erasable )
				erasable = true;
			if ( transform.position.y < -300 ) {
				UnityEngine.Object.Destroy( gameObject );
			}
		}
	}
	
	void OnGUI()
	{
		Vector3 pt = GameControl.GetInstance.GetComponent<Camera>().WorldToScreenPoint( transform.position );
		GameControl.GetInstance.DisplayNumber(number, MainMenu.TEX.TITLE_TEXT_END, (int)pt.x, Screen.height - (int)pt.y, GameControl.ALIGN_TYPE.CENTER);
	}
}
