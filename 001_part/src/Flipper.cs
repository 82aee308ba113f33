/*
 * Drives a hinged flipper by setting its rigidbody's angular velocity around z. SetOn swings it at
 * full speed and SetOff swings it back at 70 percent. The direction depends on whether the
 * starting y rotation is zero, so mirrored flippers turn the other way.
 */
using UnityEngine;
// ---------------------
// フリッパー
// ---------------------
public class Flipper : GfMonoBehaviour
{
	private enum ACTION_STEP
	{
		OFF,	// オフ
		MOVE,	// 動いている
	}
	
	private	ACTION_STEP		actionStep;
	
    [SerializeField]
    private	float			FLIPPER_SPEED	       = 40.0f;

	internal float			originalYangle;

	internal float			oldFlipperAngleZ;
	internal	float		swingAngle;
	
	void Start()
	{
		originalYangle = transform.rotation.eulerAngles.y;
		// Raising the rigidbody's angular velocity cap lets the full flipper speed take effect.
		rigidbody.maxAngularVelocity = FLIPPER_SPEED;
	}

	// ------------
	// フリッパーON
	// ------------
	internal void SetOn()
	{
		rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, originalYangle == 0.0f ? FLIPPER_SPEED : -FLIPPER_SPEED );
		actionStep = ACTION_STEP.MOVE;
	}
	
	// ------------
	// フリッパーOFF
	// ------------
	internal void SetOff()
	{
		rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, originalYangle == 0.0f ? -FLIPPER_SPEED*0.7f : FLIPPER_SPEED*0.7f );
		actionStep = ACTION_STEP.OFF;
	}

	// ------------
	// 物理演算更新
	// ------------
	void FixedUpdate()
	{
		float		flipperAngleZ = MathBase.OptimizeRotationMinus180_180( transform.rotation.eulerAngles.z );
		// swingAngle is the change in z angle since the previous physics step.
		swingAngle = flipperAngleZ - oldFlipperAngleZ;

		if( actionStep == ACTION_STEP.MOVE )
		{
			HingeJoint	hingeJoint = base.hingeJoint;
			// A moving flipper slows to 12 once it is within one degree of the hinge's upper
			// limit. For example, with a limit of 60 the slowdown starts at 59 degrees.
			float		limitMax = hingeJoint.limits.max - 1;

			if( limitMax <= flipperAngleZ )
			{
				rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, originalYangle == 0.0f ? 12.0f : -12.0f );
			}
		}
		oldFlipperAngleZ = flipperAngleZ;
	}
}
