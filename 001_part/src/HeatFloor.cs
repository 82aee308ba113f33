/*
 * Cycles a fire floor through three steps. It burns in WaitWater until water puts it out, then
 * counts down waitFireStart and spawns the restart effect. After waitFireStartMax more seconds it
 * restarts the idle effect, plays the ignition sound and enables fire again. HitWater recomputes
 * the first delay on every hit, so water during that countdown pushes the relight back.
 */
using UnityEngine;

/// <summary>
/// 炎床.
/// 水を掛けると一時燃えなくなり、再び炎が立ち上がる.
/// </summary>
public class HeatFloor : FireController {
    private enum Seq {
        WaitWater,
        StartFireStartEffect,
        WaitFireStartEffect,
    }

    #region private value

    [SerializeField]
    float fireWaitFrameTimeMax = 60;   /// < フレームアウト時間

    [SerializeField]
    float waitFireStartMax = 1.0f;  /// 炎が登場し始めるまたはエネルギーを蓄え始めるまでの時間

    private float fireWaitFrame = 0;

    private float waitFireStart = 0.0f;

    [SerializeField]
    private Object restartEffectRes;
    private GameObject restartEffect;

    private Seq seq;

    #endregion

    protected void Start() {
        base.Start();
    }

    protected void Update() {
        switch ( this.seq ) {
            case Seq.WaitWater:
                // do nothing.
                break;
            case Seq.StartFireStartEffect:
                this.waitFireStart -= Time.deltaTime;
                if ( this.waitFireStart <= 0.0f ) {
                    this.seq = Seq.WaitFireStartEffect;
                    CreateFireStartEffect();
                    // fireWaitFrame is reused as the second timer and loaded from
                    // waitFireStartMax, in seconds.
                    this.fireWaitFrame = this.waitFireStartMax;
                }
                break;

            case Seq.WaitFireStartEffect:
                this.fireWaitFrame -= Time.deltaTime;
                if ( this.fireWaitFrame <= 0.0f ) {
                    this.seq = Seq.WaitWater;
                    RestartIdleEffect();
                    SoundControl.PlaySE( "Fire_Start" );
                    this.enableFire = true;
                }
                break;

            default:
                break;
        }
    }

    #region GimmickInterface へのメソッドの実装
    /// <summary>
    /// 炎が消えないギミックも存在するので、バーチャルで実装する.
    /// </summary>
    /// <param name="hitObject">ヒットオブジェクト</param>
    public override void HitWater(GameObject hitObject) {
        // Only a burning floor reacts to water here; during either countdown a hit just reloads
        // waitFireStart.
        if ( this.seq == Seq.WaitWater ) {
            SoundControl.PlaySE( "Fire_Break" );
            base.HitWater( hitObject );
            this.seq = Seq.StartFireStartEffect;
            this.enableFire = false;
        }

        // Both timers are decremented by Time.deltaTime, so the fire returns about
        // fireWaitFrameTimeMax seconds after the hit. With the defaults that is 60 - 1 = 59
        // seconds, then 1 more.
        this.waitFireStart = this.fireWaitFrameTimeMax - this.waitFireStartMax;

    }
    #endregion


    public void CreateFireStartEffect()
    {
        if(restartEffectRes)
        {
            restartEffect = GameObject.Instantiate(restartEffectRes, transform.position, Quaternion.identity) as GameObject;
            restartEffect.transform.parent = transform;
        }
    }

}
