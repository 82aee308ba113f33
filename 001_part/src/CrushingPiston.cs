/*
 * Moves a piston from a raised rest down onto its placed position and back through the status
 * cycle UP_WAIT, DOWN, DOWN_WAIT, UP. Button option A starts a descent only when a request is
 * enabled, which Start and the finished up animation set. Each frame the position is rebuilt from
 * fallLength, and the damage collider is live only near the bottom.
 */
using UnityEngine;

public class CrushingPiston : ReactionObjectBase {
	
	GameObject damageObject;
	Vector3 initPos;
	float fallLengthMax = 20;
	float fallLength = 0;
	[SerializeField]
	float fallSpeed = 1.5f;
	[SerializeField]
	float upSpeed = 1.5f;
	float downWait = 0;
	[SerializeField]
	float downWaitMax = 30 * 2;

	bool enablePistonRequest = false;

	[SerializeField]
	Object downEndEffect;

	[SerializeField]
	private bool enableBreak = false;
	enum Status
	{
		UP_WAIT, DOWN, UP, DOWN_WAIT, 
	};

	Status nowStatus = Status.UP_WAIT;

	// Use this for initialization
	void Start () {
		base.Start();
		damageObject = transform.FindChild("normal").FindChild("damageCollider").gameObject;
		// The rest height is 20 above the placed spot, so fallLength 0 is fully up and 20 lands on
		// the placed position.
		initPos = transform.position;
		initPos.y += fallLengthMax;
		enablePistonRequest = true;
	}
	
	// Update is called once per frame
	void Update () {

 		base.Update();

		// idleエフェクトの位置を加味
		if(idleEffect)
			idleEffect.transform.position = transform.FindChild("normal").position;

		switch (nowStatus)
		{
			case Status.DOWN:
				// At fallSpeed 1.5 the descent takes 14 updates: 13 steps reach 19.5, and the 14th
				// is clamped to 20.
				fallLength += fallSpeed;
				fallLength = Mathf.Min(fallLength, fallLengthMax);
				if (Mathf.Approximately(fallLength, fallLengthMax))
				{
					if (downEndEffect)
					{
						Object.Instantiate(downEndEffect, transform.position, Quaternion.identity);
					}

					SoundControl.PlaySE("Piston",this,float.MaxValue);
					
					nowStatus = Status.DOWN_WAIT;
					fallLength = fallLengthMax;
					animation.Play("down");
					downWait = downWaitMax;

				}
				break;
			case Status.UP:
				fallLength -= upSpeed;
				fallLength = Mathf.Max(fallLength, 0);
				if (Mathf.Approximately(fallLength, 0))
				{
					nowStatus = Status.UP_WAIT;
					fallLength = 0;
					animation.Play("up");
				}
				break;
			case Status.UP_WAIT:
				if (!animation.isPlaying)
				{
					enablePistonRequest = true;
				}
				break;
			case Status.DOWN_WAIT:
				// Waits both for downWait, 60 frames by default, and for the down animation to
				// end.
				downWait -= AnimeBase.TimeDeltaFrame;
				downWait = Mathf.Max(downWait, 0);

				if (!animation.isPlaying && downWait <= 0)
				{
					nowStatus = Status.UP;
				}
				break;
			default:
				break;
		}

		Vector3 pos = initPos;
		pos.y -= fallLength;
		transform.position = pos;

		Collider c = damageObject.GetComponent<Collider>();
		if (c)
		{
			// Damage is on only in the last 5 units, that is while fallLength is above 15. Higher
			// up the collider is off, and with enableBreak set, uppercutState becomes BREAK.
			if (fallLengthMax - fallLength < 5)
			{
				c.enabled = true;
				uppercutState = BreakState.NORMAL;
			}
			else
			{
				c.enabled = false;
				if (enableBreak)
					uppercutState = BreakState.BREAK;
			}
		}
	}

	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);
	}

	public override void TriggerEnter(ButtonType option)
	{
		switch (option)
		{
			case ButtonType.OPTION_A:
				StartPiston();
				break;
			default:
				base.TriggerEnter(option);
				break;
		}
	}

	/// <summary>
	/// Clears the request, so presses made during a cycle are ignored.
	/// </summary>
	void StartPiston()
	{
		if (enablePistonRequest)
		{
			enablePistonRequest = false;
			nowStatus = Status.DOWN;
		}
	}

	protected override void BreakCallBack()
	{
		base.BreakCallBack();
		if (idleEffect)
		{
			ParticleSystem[] ps = idleEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p in ps)
			{
				p.Stop(true);
			}
		}
	}
}
