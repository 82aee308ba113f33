/*
 * Base for bounce objects. Butt stomps and rolls count as landing on top, and dashes only reset
 * the collision step. While the step is ON_TOP, ROLL or BUTT_STOMP, no other state may replace it.
 * Start marks the object as not ground and as a rebound gimmick. SetElastic lets other code run
 * the forced squash without a real hit.
 */
using UnityEngine;

public class SpringObjectBase : ReactionObjectBase
{
    public float TIRE_REBOUND_VELOCITY_Y = 35.0f;	//タイヤ反動速度

    // 跳ね返る侵入
    public bool incidentRebound = false;

    // 移動床に乗ったとき、反応しないようにする
    public bool roll = false;
    
    //強制的に押しつぶしイベント用
    protected virtual void OnTopFake()
    {
        //下から押し潰しによるフラグクリア
        collisionStep = COLLISION_STEP.INIT;
    }
    
    /// <summary>
    /// 上から押し潰し
    /// </summary>
    protected override void ButtStomp()
    {
        OnTop();
    }

    protected override void Roll()
    {
        OnTop();
    }

    protected override void Dash()
    {
        collisionStep = COLLISION_STEP.INIT;
    }

    protected void Start()
    {
        base.Start();

        this.notOnGround = true;
        reboundGimmick = true;
    }

    /// <summary>
    /// For example, while the step is ON_TOP this returns false, so a dash that arrives next cannot
    /// replace it; other steps defer to the base rule.
    /// </summary>
    protected override bool isCanOverRideState
    {
        get
        {
            if (this.collisionStep == COLLISION_STEP.ON_TOP)
                return false;
            if (this.collisionStep == COLLISION_STEP.ROLL)
                return false;
            if (this.collisionStep == COLLISION_STEP.BUTT_STOMP)
                return false;
            
            return base.isCanOverRideState;
        }
    }

    public void SetElastic()
    {
        // Runs the same path a subclass uses for its squash reaction, starting with the
        // collision-step reset.
        OnTopFake();
    }
}
