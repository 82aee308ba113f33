/*
 * Platform that breaks after the player steps on it and then respawns. A player trigger starts the
 * squash, after more than 1 s of squash SetBreak is called, and once the base reports END the
 * platform waits until it is off screen, then spawns a fresh prefab at the saved position and
 * rotation and destroys itself.
 */
using UnityEngine;

public class BreakingPlatform : ReactionObjectBase
{
	Vector3 defaultPos = Vector3.zero;
	Quaternion defaultRot = Quaternion.identity;
	float breakTimeMax = 1f;
	float breakTime;
	bool onWillRender = true;

    protected new void Awake()
    {
        base.Awake();

        defaultPos = transform.position;
        defaultRot = transform.rotation;
    }

    protected new void Start()
    {
		autoDestroyScript = false;
        base.Start();
    }

    protected new void Update()
    {
        base.Update();
		if (collisionStep == COLLISION_STEP.END)
		{
			// OnWillRenderObject sets the flag when the object is about to render and Update
			// clears it, so false here means the object was not drawn in the last frame.
			if (onWillRender == false)
			{
	            Object obj = Resources.Load("Prefabs/Field/Gimmick/B_BreakingPlatform");
	            GameObject gameObj = Instantiate(obj) as GameObject;
				BreakingPlatform cloneScript = gameObj.GetComponent<BreakingPlatform>();
	            cloneScript.SetDefaultPos(defaultPos, defaultRot);
	            Destroy(this.gameObject);
			}
		}
		else if (squashMode == true)
		{
			breakTime += Time.deltaTime;
			if (breakTimeMax < breakTime)
			{
				SetBreak();
			}
		}

		onWillRender = false;
	}
	
	void SetDefaultPos(Vector3 defaultPos, Quaternion defaultRot)
	{
		this.defaultPos = transform.position = defaultPos;
		this.defaultRot = transform.rotation = defaultRot;
	}

    #region --- override function ---

    //  当たった
    void OnTriggerEnter(Collider other)
    {
        OnColiton(other);
    }

    #endregion

    void OnColiton(Collider other)
    {
        if (squashMode == true || setBreak == true)
        {
            return;
        }

        if (GameControl.GetInstance.Player.gameObject == other.gameObject)
        {
            SetSquash();
        }
    }

	void OnWillRenderObject()
	{
		onWillRender = true;
	}
}
