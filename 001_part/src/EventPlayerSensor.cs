/*
 * A player-only counted trigger sensor. Start caches the collider of the object tagged Player, and
 * trigger events count only when they come from that exact collider on a CharacterBase that passes
 * isTrumbo. Update turns the counts into hooks in a fixed order: entries first, then one Stay per
 * frame while an entry is pending, then matched exits. OnTriggerEnterPlayerFirst and
 * OnTriggerExitPlayerLast mark the pending count leaving and returning to zero. Subclasses get the
 * cached player collider, not the one that fired.
 */
#define DEBUG_OFF
using UnityEngine;


/**
 * v[Cxg xؑ@
 */
public class EventPlayerSensor : ButtonBase {

	private int enterTriggerCount = 0;							// JEg	ώZ
	private int exitTriggerCount = 0;							// JEg	ώZ
	private int exitTriggerRequestCount = 0;							// JEg	ώZ

	private Collider playerBodyCollider;					// @


	// @ -----------------------------

	// Unityԃp -----------
	
	protected void Start() {
		
		base.Start();

		// vC[̑ΏۂŐݒ
		GameObject player = GameObject.FindWithTag("Player");
		if( player ) {
			CharacterBase playerBodyBase = CharacterBase.GetCharacterBase( player );
			if( playerBodyBase ) {
				// The collider is captured once. If the player's current collider changes later,
				// events from the new one are not counted.
				playerBodyCollider = playerBodyBase.CurrentCollider;
			}
		}
	}
	
	/**
	 * XV
	 */
	protected void Update() {
		
		base.Update();

		// ̈ݒ͖̎ꍇ͂I
		if( !playerBodyCollider ) {
			return;
		}
		
		// Ű sbg
		while( enterTriggerCount > 0 ) {

			// The first-entry hook runs only when nothing is pending, so overlapping entries yield
			// one call.
			if( exitTriggerRequestCount == 0 ) {
				// ŏɃv[[~Ő؂ꂽƂĂȂ
				OnTriggerEnterPlayerFirst( playerBodyCollider );
			}

			// v[(sbg)
			OnTriggerEnterPlayer( playerBodyCollider );
			
			exitTriggerRequestCount ++;
			enterTriggerCount --;
		}
		
		// ݒ
		if( enterTriggerCount > 0 || exitTriggerRequestCount > 0) {
			
			OnTriggerStayPlayer( playerBodyCollider );
		}

		// o sbg
		while( exitTriggerCount > 0 && exitTriggerRequestCount > 0) {

			exitTriggerCount--;
			exitTriggerRequestCount --;
			// o(sbg)
			OnTriggerExitPlayer( playerBodyCollider );
			
			if (exitTriggerRequestCount == 0) {
				// v[I
				OnTriggerExitPlayerLast( playerBodyCollider );
			}

		}

	}

	
	/**
	 * v[ϋl
	 */
	void OnTriggerEnter( Collider other) {
		
		CharacterBase base_ =  CharacterBase.GetCharacterBase(other.gameObject);
		// Comparing with the cached collider keeps other colliders on the player from being
		// counted.
		if( playerBodyCollider && base_ && base_.isTrumbo() && other == playerBodyCollider ) {
			enterTriggerCount++;

		}
	}
	
	/**
	 * CXgpɊiCʒm
	 */
	void OnTriggerExit( Collider other) {
		
		CharacterBase base_ =  CharacterBase.GetCharacterBase(other.gameObject);
		if( playerBodyCollider && base_ && base_.isTrumbo() && other == playerBodyCollider ) {
			exitTriggerCount++;

		}
	}
	
	// pp ------------------



	/**
	 * Î̓RC_[O
	 */
	protected virtual void OnTriggerEnterPlayer( Collider other ) {

	}
	
	/**
	 * Î̓RC_[O
	 */
	protected virtual void OnTriggerExitPlayer( Collider other ) {

	}

	/**
	 * Î̓RC_[O
	 */
	protected virtual void OnTriggerStayPlayer( Collider other ) {

	}

	/**
	 * ͂߂ɓ
	 */
	protected virtual void OnTriggerEnterPlayerFirst(Collider other ) {
		
	}
	/**
	 * o΃̑OɌẜ
	 */
	
	protected virtual void OnTriggerExitPlayerLast( Collider other ) {

	}

}
