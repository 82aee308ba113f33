/**
* @file	EventCheckPoint.cs
* @brief	チェックポイント
* @date	2013/12/02
*/
using UnityEngine;
using System.Collections.Generic;

public class EventCheckPoint
	: EventPlayerSensor
{

	//C
	// Inspector -----------------------------
	[SerializeField] private int id;
	[SerializeField] private GameObject hitEffect;
	[SerializeField] private List<GameObject> peanutObjects;
	[SerializeField] private float seDelay = 5.0f;
	[SerializeField] private float loopTime = 1.0f;
	[SerializeField] private float randomRange = 1.0f;
	// ---------------------------------------
	private float seTime;
	private AnimatorScript animator;
	public bool isEnd { get; set; }
	// ------------------
	public int Id {
		get {
			return id;
		}
	}
	
	// ------------------
	private void Awake() {
		base.Awake();
		
		// The checkpoint registers itself in Awake, before Start asks whether its id was already
		// passed.
		GameSystem.gameData.AddCheckPoint( this );
		
		
		
		animator = GetComponent<AnimatorScript>();
		
		seTime = seDelay;

		AddAudioSource();
	}
	
	// ------------------
	
	private void Start() {
		base.Start();
	
		// Both animator layers get the same state. A checkpoint that was already passed shows
		// idleB and is marked ended, so touching it does nothing.
		if( GameSystem.gameData.IsPassedCheckPoint( id )){
			animator.Play( "idleB", 0, 0.0f );
			animator.Play( "idleB", 1, 0.0f );
			
			isEnd = true;
		}
		else {
			animator.Play( "idleA", 0, 0.0f );
			animator.Play( "idleA", 1, 0.0f );
		}

	}
	
	protected void Update() {
		base.Update();
		
		// The first chirp comes after seDelay and the rest every loopTime plus a random extra.
		// With the defaults that is between 1 and 2 seconds.
		seTime -= Time.deltaTime;
		if( seTime <= 0.0f ) {
			// The chirp clip depends on whether the checkpoint has been passed.
			if( !isEnd ) {
				SoundControl.PlaySE( "Picolo_Tweet01", this, float.MaxValue );
			}
			else {
				SoundControl.PlaySE( "Picolo_Tweet02", this, float.MaxValue );
			}
			seTime = loopTime + Random.Range( 0.0f, randomRange );
		}
	}
	
	public void DestroyPeanuts() {
		// Destroys every listed object and empties the list, so a second call does nothing.
		for( int i = 0; i < peanutObjects.Count; i++ ) {
			Object.Destroy( peanutObjects[ i ] );
		}
		peanutObjects.Clear();
	}
	
	// Event ------------------------------------------
	protected override void OnTriggerEnterPlayer( Collider other ) {
		// Only the first touch saves the checkpoint, plays the hit animation and spawns the effect
		// at this position.
		if( !isEnd ) {
			// チェックポイントを通過したことを保存
			GameSystem.gameData.SetCheckPoint( GameControl.GetInstance, this );
			// アニメ設定
			animator.Play( "hit", 0 );
			animator.Play( "hit", 1 );
			// エフェクト
			if( hitEffect ) {
				GameObject obj = Instantiate( hitEffect ) as GameObject;
				obj.transform.position = transform.position;
			}
			
			isEnd = true;
		}
	}
	
	// --------------------------
}
