/*
 * Button that fires after receiving triggercountMax TriggerEnter calls. TriggerEnter only counts.
 * Update, once the count reaches the maximum, fires the base button and resets the count; in
 * COUNT_ONCE mode it also stops counting for good. With autoTriggerCountMax, Start sets the
 * maximum to connectCallBackCount before base.Start runs.
 */
using UnityEngine;

public class TriggerCounter : ButtonBase 
{
    [HideInInspector][SerializeField]
    protected int triggerCount = 0;
    
    [SerializeField]
    protected bool autoTriggerCountMax = false;    //接続されているオブジェクトを受け取り自動設定　コードからset必要

    [SerializeField]
    protected int triggercountMax = 5; //ボタン起動必要量指定用変数
    public enum TriggerCountType
    {
        COUNT_REPEAT,//起動したら毎回カウントリセットし、必須数を満たしたらボタン起動
        COUNT_ONCE,//起動し、必須数を満たしたらボタン起動して、以後カウント無効
    }
    [SerializeField]
    protected TriggerCountType countType = TriggerCountType.COUNT_ONCE;

    [HideInInspector][SerializeField]
    protected bool enableCountTrigger = true;
    
    protected void Start()
    {
        if (autoTriggerCountMax)
            this.triggercountMax = connectCallBackCount;
        base.Start();
    }

    protected void Update()
    {
        // With a maximum of 5, the fifth TriggerEnter makes the next Update fire; a maximum of 0
        // or less never fires. Calls beyond the maximum in the same frame are lost when the count
        // resets to 0.
        if (triggerCount >= triggercountMax && enableCountTrigger && triggercountMax > 0)//起動
        {
            // The base TriggerEnter is called directly because this class's override only counts.
            base.TriggerEnter(ButtonType.NORMAL);
            triggerCount = 0;//起動したのでカウントを0に戻す

            //モード類ごとの処理
            switch(countType){
            case TriggerCountType.COUNT_ONCE:
                enableCountTrigger = false;
                break;
            case TriggerCountType.COUNT_REPEAT:
                break;
            default:
                break;
            }
        }
        base.Update();
    }

    public override void TriggerEnter(ButtonType option)
    {
        if(enableCountTrigger)
        triggerCount++;
    }

    protected void UpdateObjectName()
    {
    }
}
