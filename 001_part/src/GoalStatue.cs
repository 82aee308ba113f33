/*
 * Makes a breakable statue that ends the stage: breaking it sets a request, and Update waits
 * goalWait seconds before calling GoalEvent.SetGoal.
 */
using UnityEngine;

public class GoalStatue : ReactionObjectBase
{
    [SerializeField]
    float goalWait = 0.5f;

	//クリアとってたら押してもクリアにならない用bool
	bool setClear = false;
	bool setClearRequest = false;
	
	protected void Start()
	{
		autoDestroyScript = false;
		base.Start();
        this.SetThroughFlag( THROUGH_FLAG.ROLLING, true );
    }

    protected void Update() {
        base.Update();

        // 待ち時間を減らす.
        if ( !setClear && setClearRequest ) {
            goalWait -= Time.deltaTime;
            if ( goalWait <= 0.0f ) {
                GoalEvent.SetGoal();
                setClear = true;
                setClearRequest = false;
            }
        }
    }

    protected override void BreakCallBack()
	{
		setClearRequest = true;
	}
}
