/*
 * Counts trigger enters and exits from any object that resolves to a CharacterBase, then turns
 * them into ordered callbacks in Update. exitTriggerRequestCount holds entries not yet matched by
 * an exit. OnTriggerEnterFirst fires when that count leaves zero, and OnTriggerExitCharactorLast
 * fires when it returns to zero. Exits arriving with no pending entry stay counted and match a
 * later entry.
 */
#define DEBUG_OFF
using UnityEngine;


/**
 * Cxg xؑl[
 */
public class EventCharactorSensor : ButtonBase {

	private int enterTriggerCount = 0;							// JEg	ώZ
	private int exitTriggerCount = 0;							// JEg	ώZ
	private int exitTriggerRequestCount = 0;							// JEg	ώZ

	// Unityԃp -----------

	protected void Start() {
		
		base.Start();

	}
	
	/**
	 * XV
	 */
	protected void Update() {
		
		base.Update();

		// Ű sbg
		while( enterTriggerCount > 0 ) {

			// Only the entry that finds no pending entries counts as first, so overlapping
			// characters give one First.
			if( exitTriggerRequestCount == 0 ) {
				// ޶ؑO
				OnTriggerEnterFirst();
			}

			// ޶ؑ(sbg)
			OnTriggerEnterCharactor();
			
			exitTriggerRequestCount ++;
			enterTriggerCount --;
		}

		// o sbg
		while( exitTriggerCount > 0 && exitTriggerRequestCount > 0) {

			exitTriggerCount--;
			exitTriggerRequestCount --;
			// o(sbg)
			OnTriggerExitCharactor();

			if (exitTriggerRequestCount == 0) {
				// ޶ؑI
				OnTriggerExitCharactorLast();
			}

		}

	}

	
	/**
	 * Cϋl
	 */
	void OnTriggerEnter( Collider other) {
		CharacterBase base_ =  CharacterBase.GetCharacterBase(other.gameObject);
		if( base_ ) {
			enterTriggerCount++;

		}
	}
	
	/**
	 * CXgpɊiCʒm
	 */
	void OnTriggerExit( Collider other) {
		CharacterBase base_ =  CharacterBase.GetCharacterBase(other.gameObject);
		if( base_ ){
			exitTriggerCount++;

		}
	}
	
	// pp ------------------



	/**
	 * Î̓RC_[O
	 */
	protected virtual void OnTriggerEnterCharactor() {

	}
	
	/**
	 * Î̓RC_[O
	 */
	protected virtual void OnTriggerExitCharactor() {

	}
	/**
	 * ͂߂ɓ
	 */
	protected virtual void OnTriggerEnterFirst() {
	}
	protected virtual void OnTriggerExitCharactorLast() {

	}

}
