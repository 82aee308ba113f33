/*
 * Tank that survives hits for breakSkipTimeMax seconds after a squash and breaks only once its
 * current animation has finished. SquashCallBack starts the grace timer and clears the three
 * pass-through flags; while the timer runs, SetBreak only resets the collision step. When the
 * timer reaches zero, Update sets the flags again. After that, SetBreak raises breakRequest, and
 * Update calls the base SetBreak once the legacy animation stops playing.
 */
using UnityEngine;

public class StopTank : ReactionObjectBase
{
    private bool breakRequest = false;

    private bool isFlip = false;
    
    private float breakSkipTime = 0.0f;				//突進タンク破壊回避フレーム数
    
    [SerializeField]
    private float breakSkipTimeMax = 2.0f;			//突進タンク破壊回避フレーム数
    
    void Update()
    {
        if (breakRequest && !animation.isPlaying)
            base.SetBreak();

        // Keeping the old value makes the flags return only on the update where the timer crosses
        // to zero. The timer counts seconds through deltaTime, so 2.0 lasts about 120 frames at 60
        // fps; after that it stays clamped at 0 and the check no longer fires.
        float old = breakSkipTime;
        
        breakSkipTime -= Time.deltaTime;
        breakSkipTime = Mathf.Max(breakSkipTime, 0.0f);


        if (old > 0 && breakSkipTime <= 0)
        {
            throughButtStomp = true;
            throughUppercut = true;
            throughRolling = true;
        }
        
        base.Update();
    }

    protected override void SquashCallBack()
    {
        // An uppercut or headbutt flips the tank with the slip animation; isFlip then stops
        // SetBreak from replaying squash_slip.
        if(collisionStep == COLLISION_STEP.UPPERCUT || collisionStep == COLLISION_STEP.HEADBUTT){
            animation.Play("normal_slip");
            isFlip = true;
        }
        //一定フレームのあいだ破壊無効
        breakSkipTime = breakSkipTimeMax;
        throughButtStomp = false;
        throughUppercut = false;
        throughRolling = false;
    }

    public override bool SetBreak()
    {
        if(breakSkipTime > 0.0f){
            //スキップ中はフラグクリアだけ
            collisionStep = COLLISION_STEP.INIT;
            return false;
        }

        breakRequest  = true;

        if(!isFlip){//アニメーション中に次のふちを踏んでいたら早送り
            if(collisionStep == COLLISION_STEP.UPPERCUT || collisionStep == COLLISION_STEP.HEADBUTT)
                animation.Play("squash_slip");
        }
        // Both paths return false; the real break happens later in Update.
        return false;
    }
}
