/*
 * Camera mode that follows a target character at an offset of -45 on Z, using the character's X
 * and a Y that is steadied during jumps. Swing points and result mode can override the aim. A
 * sideways offset that flips with the body direction is eased in UpdateSmooth and added in
 * CreateBaseTarget, and isEndSmooth reports when that easing has settled.
 */
using UnityEngine;

public class CharacterTargetMode : CameraModeBase {
	
	bool 	hiJumping;
	float 	cameraOffsetX;
	/// <summary> X軸スムーズ用の値。 結果モードでしか使わないので </summary>
	Vector3 cameraOffsetSmoothVelocity = Vector3.zero;
	
	public CharacterTargetMode( GameCameraControl gameCameraControl ):base(gameCameraControl){
		enableXSmooth = false;
	}
	
	public override bool enableXSmooth {
		get{ return base.enableXSmooth; }
		protected set{ base.enableXSmooth = value; }
	}
	
	public override void CreateBaseTarget( out Vector3 target, out Quaternion targetQuaternion
	                                       ,ref float smoothTimeScale, ref Vector3 offset
	                                       ,ref float fieldOfViewTarget ){
		
		CharacterBase character = gcc.targetCharacter;
		fieldOfViewTarget = gcc.defaultFovy;
		
		if ( !character ) {
			// キャラが読み込まれていない
			target = Vector3.zero;
			targetQuaternion = Quaternion.identity;
			return;
		}
		if ( character.isDead() ) {
			// 死亡時は最後の位置
			target = gcc.lastTarget;
			targetQuaternion = gcc.lastQuaternion;
			return;
		}
		
		Vector3 cameraPosition = Vector3.zero;
		float cameraZ = character.transform.position.x;
		
		// 高速ジャンプでカメラが飛び跳れるので
		if ( 30f < character.rigidbody.velocity.y || character.CheckStatusFlag( CharacterBase.STATUS_FLAG.STUN ) ) {
			// This latch is set by an upward speed above 30 or a stun, and is cleared only once
			// the character is out of the air.
			hiJumping = true;
		}
		if ( hiJumping && !character.isInTheAir() ) {
			hiJumping = false;
		}
		
		if ( character.isJumping() && character.isInTheAir() ) {
			// && binds before ||. Y follows the body once it has dropped below the jump start
			// after take-off, or while latched; otherwise Y is held at the ground height.
			if ( character.transform.position.y < character.JumpBeginPositionY && !character.isJumpBeginning() || hiJumping ) {
				// カメラで飛び跳れないようにジャンプしたように見える
				cameraPosition.y = character.transform.position.y;
			} else {
				// ずーっとジャンプしてるのもあれなので、最終的に以下に固定
				cameraPosition.y = character.HitGroundY;
			}

		} else {
			// 着地したときに移動するのは、コリジョンの当たりを見るから。
			// 足だけはコリジョン関係なく空中に行けるから。
			cameraPosition.y = character.transform.position.y;
		}

		float cameraOffsetZ = -45f;
		cameraPosition.z = character.transform.position.z + cameraOffsetZ;
		cameraPosition.x = cameraZ;
		
		PlayerControl player = character as PlayerControl;
		if ( player && character.CurrentCommand.order == CharacterBase.Command.ORDER.COMMON_MAX && player.SwingSpot ) {
			cameraPosition.x = player.SwingSpot.transform.position.x;
			cameraPosition.y = player.SwingSpot.transform.position.y;
			
			SwingPoint sp = player.SwingSpot.GetComponent<SwingPoint>();
			if( sp ) {
				cameraPosition.x += sp.cameraOffsetX;
				cameraPosition.y += sp.cameraOffsetY;
				// The swing point's Z replaces the camera Z outright rather than being added.
				cameraPosition.z = sp.cameraOffsetZ;
			}
		}
		
		// This reads as rolling, or a butt stomp without an event camera that cuts smoothing speed
		// control.
		if ( character.isRolling() || character.isButtStomp() && ( !gcc.eventCamera || !gcc.eventCamera.cutSmoothSpeedScaleControl ) ) {
			// カメラスムーズタイム上書き
			smoothTimeScale = 0.1f;
		} else {
			smoothTimeScale = 1f;
		}
		
		target = cameraPosition;
		targetQuaternion = Quaternion.identity;
		
		// Added onto the caller's offset, which is passed by reference.
		offset.x += cameraOffsetX;
		
		// Result時
		if ( gcc.isResultMode ) {
			fieldOfViewTarget = gcc.resultFovTarget;
		} 
	}
	public override void UpdateSmooth(bool cutSmooth) {
		const float cameraOffsetZ = -45f;
		CharacterBase character = gcc.targetCharacter;
		if( !character ) return;
		float nextOffsetX	= GetXOffset( cameraOffsetZ, character );
		
		// Skipped while time is stopped, so the offset and its velocity stay put.
		if ( !Mathf.Approximately( Time.deltaTime, 0f ) )
			cameraOffsetX = Mathf.SmoothDamp( cameraOffsetX, nextOffsetX, ref cameraOffsetSmoothVelocity.x, gcc.isResultMode ? gcc.resultModeSmoothTime : 1f );
		
		// A cut snaps to the target offset and clears the velocity, so no easing follows.
		if ( cutSmooth ) {
			cameraOffsetSmoothVelocity = Vector3.zero;
			cameraOffsetX = nextOffsetX;
		}
	}
	
	float GetXOffset( float zOffset,CharacterBase cb ){
		// tan(π/2 − a) is cot a, so this equals −45·tan a with a in radians. For a = π/4 it gives
		// −45, which flips to +45 for the NORMAL body direction.
		float ret = -Mathf.Abs(zOffset) / Mathf.Tan( Mathf.PI/2f - gcc.defaultCharactorTargetFovy );
		if( cb.BodyDirection == CharacterBase.BODY_DIR.NORMAL )
			ret = -ret;
		
		// イベントの横スクロールモードが有効か、リザルトモード中は移動しない
		if ( gcc.eventCamera && gcc.eventCamera.cutDirControl || gcc.isResultMode ){
			ret = 0f;
		}
		return ret;
	}
	
	/// <summary> スムーズ移動が完了したか単純に移動していないかを判断 </summary>
	public override bool isEndSmooth { 
		get{
			CharacterBase character = gcc.targetCharacter;
			if( !character ) return true; // キャラクターが死んでいたらスムーズ完了でもおかしくはない
			float cameraOffsetZ = -45f;
			// Only magnitudes are compared, so −45 against +45 counts as settled when within 0.1.
			float nextOffsetX	= GetXOffset( cameraOffsetZ, character );
			
			// 次の位置との差の絶対値の引き算でどれだけ近くにいるか判断
			float e = Mathf.Abs( Mathf.Abs( cameraOffsetX ) - Mathf.Abs( nextOffsetX ) );
			
			// 規定値以下に近づいたら近いと判断
			if( e < 0.1f ) return true;
			
			return false;
		}
	}
	
}
