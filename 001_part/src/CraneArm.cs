/*
 * Holds its target objects frozen and collisionless until the arm is triggered, then, after a
 * frame countdown, hands them to physics and detaches them. Start makes each target kinematic and
 * disables its collider. Trigger plays a sound and starts releaseDelayFrame, which Update
 * decrements.
 */
using UnityEngine;

public class CraneArm : UppercutButton {

	[SerializeField]
	private GameObject[] targetObject;
	float releaseDelayFrame;
	[SerializeField]
	private float releaseDelayFrameMax = 10;

	void Awake()
	{
		base.Awake();
	}

	new protected void Start()
	{
		base.Start();
		// 外したい時だけ物理演算を使うから、物理演算をOFFにする
		foreach (var t in targetObject)
		{
			if (t && t.rigidbody)
			{
				t.rigidbody.isKinematic = true;
			}
		}
		// 現状だとRigidbody付かないから、他のターゲットでもしColliderをOFFにしても問題ない
		foreach (var t in targetObject)
		{
			if (t && t.collider)
			{
				t.collider.enabled = false;
			}
		}
	}

	override protected void Trigger()
	{
		base.Trigger();
		releaseDelayFrame = releaseDelayFrameMax;
		SoundControl.PlaySE("CraneArm",this,float.MaxValue);
	}

	new protected void Update()
	{
		base.Update();

		// On release, only targets with a rigidbody are woken, unparented and given back their
		// collider; targets without one keep their collider disabled.
		if (releaseDelayFrame > 0)
		{
			releaseDelayFrame -= AnimeBase.TimeDeltaFrame;
			Mathf.Max(releaseDelayFrame, 0);
			if (releaseDelayFrame <= 0)
			{
				foreach (var t in targetObject)
				{
					// 物理演算をONにする
					if (t && t.rigidbody)
					{
						t.rigidbody.isKinematic = false;
						t.rigidbody.WakeUp();
						t.transform.parent = null;
						if (t.collider)
						{
							t.collider.enabled = true;
						}
					}
				}
			}
		}
	}
}
