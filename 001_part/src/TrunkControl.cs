/*
 * Drives an elephant player's trunk as a small state machine stepped by UpdateTrunk.
 * InitializeTrunkRenderer must run first, since it stores the PlayerControl and finds the bones
 * and models that every other method uses. Orders come in through SetForceCommand or GrabTarget
 * and wait in requestTrunkOrder until the next UpdateTrunk. That call takes the order, resets
 * actionStep and dispatches to the grab, shoot, roll-shoot or hang handler. Grab and hang stretch
 * the trunk by scaling its start bone along x and counter-scaling the tip. Shooting spawns water
 * bullets and drains the player's water.
 */
using Rev;
using System;
using UnityEngine;


/// <summary>
/// ゾウの鼻の挙動
/// </summary>
public class TrunkControl : AnimeBase
{
    /// <summary>
    /// 鼻の攻撃タイプ
    /// </summary>
    public enum ATTACK_TYPE
    {
        PUNCH01 = 0,
        PUNCH02,
        PUNCH03,
        PISTON,
        UPPERCUT,
        MAX
    }

    /// <summary>
    /// 鼻の命令
    /// </summary>
    public enum TRUNK_ORDER : byte
    {
        /// <summary>
        /// In requestTrunkOrder, DUMMY means no order is pending; orders without a case in
        /// UpdateTrunk, such as IGNORE or HOLD, only stop the other handlers.
        /// </summary>
        DUMMY = 0,
        /// <summary>
        /// ターゲットを掴む
        /// </summary>
        GRAB,
        /// <summary>
        /// 持つ
        /// </summary>
        HOLD,
        /// <summary>
        /// 持つ投げ
        /// </summary>
        HOLD_THROW,
        /// <summary>
        /// 無視
        /// </summary>
        IGNORE,
        /// <summary>
        /// 放水
        /// </summary>
        SHOOT,
        /// <summary>
        /// 水を拾う
        /// </summary>
        PICKUP_BALL,
        /// <summary>
        /// 武器を拾う
        /// </summary>
        PICKUP_WEAPON,
        /// <summary>
        /// 武器での攻撃
        /// </summary>
        ATTACK_BY_WEAPON,
        /// <summary>
        /// 吊り上がり
        /// </summary>
        HANG,

        /// <summary>
        /// 時計回り放水
        /// </summary>
        ROLL_SHOOT

    }



    /// <summary>
    /// 鼻のレンダリングタイプ
    /// </summary>
    public enum TRUNK_RENDERER : byte
    {
        /// <summary>
        /// DEFAULT and STRETCH index trunkModel; ChangeTrunk assumes exactly these two, since it
        /// picks the other one as 1 minus the index.
        /// </summary>
        DEFAULT = 0, //鼻
        STRETCH,    //伸び鼻
        MAX
    }


    /// <summary>
    /// 鼻の挙動の遷移
    /// </summary>
    public enum TRUNK_STEP : byte
    {
        /// <summary>
        /// Each group restarts at 0, so names from different groups share values: GRAB_STRETCH =
        /// HOLD_SHRINK = 1 and GRAB_STOP = SHOOT_EXE = 2. The shoot and roll-shoot handlers reuse
        /// the GRAB_ names as their own steps, and comparisons such as actionStep &lt; GRAB_SHRINK
        /// depend on these numbers.
        /// </summary>
        DUMMY = 0,

        //掴む
        GRAB_INIT = 0,
        GRAB_STRETCH,
        GRAB_STOP,
        GRAB_SHRINK,
        GRAB_END,

        //持つ
        HOLD_INIT = 0,
        HOLD_SHRINK,
        HOLD_START,
        HOLD_TO_IDLE,

        //投げる
        THROW_INIT = 0,
        THROW_WAIT,
        THROW_END,

        //放水
        SHOOT_INIT = 0,
        SHOOT_WAIT,
        SHOOT_EXE,
        SHOOT_END,

        //拾う
        PICKUP_INIT = 0,
        PICKUP_WAIT,
        PICKUP_END,

        //武器での攻撃
        ATTACK_BY_WEAPON_INIT = 0,
        ATTACK_BY_WEAPON_WAIT,
        ATTACK_BY_WEAPON_WAIT_END,
        ATTACK_BY_WEAPON_END
    }


    /// <summary>
    /// Set by InitializeTrunkRenderer and used without null checks throughout.
    /// </summary>
    private PlayerControl player;

    //掴む場所
    private Vector3 targetPosition;

    //鼻の開始位置
    private Transform scaleBegin;

    //鼻の先端
    private Transform attachObject;

    //伸びている鼻の先端
    private Transform stretchAttachObject;

    //鼻のモデルオブジェクト
    private GameObject[] trunkModel = new GameObject[(byte)TRUNK_RENDERER.MAX];

    //放水銃口モデルオブジェクト
    private GameObject mazzle;

    //伸びている鼻レンダラー
    private Renderer stretchRenderer;

    //掴んでいるモデル
    private SwingPoint swingObject;


    //待ち時間
    private float waitTimer;

    public float WaitTimer
    {
        get { return waitTimer; }
        set { waitTimer = value; }
    }

    // 返却：掴んでいるモデル
    public SwingPoint SwingObject
    {
        set { swingObject = value; }
        get { return swingObject; }
    }


    //遷移の何番目か
    private TRUNK_STEP actionStep;

    public TRUNK_STEP ActionStep
    {
        get { return actionStep; }
        set { actionStep = value; }
    }


    //鼻のスケール
    private float scale;

    //水圧
    [SerializeField]
    private float BULLET_VELOCITY = 30.0f;

    //放水する場所のランダム値
    [SerializeField]
    private float RANDOM_POSITION = 0.2f;

    //放水する放水弾の大きさのランダム値
    [SerializeField]
    private float RANDOM_SCALE = 0.5f;

    //水角度の変化速度
    [SerializeField]
    private float SHOOT_ANGLE_SPEED = 2f;

    //水角度のデフォルト値
    [SerializeField]
    private float SHOOT_ANGLE_DEFAULT = 45f;

    //水角度の上限
    [SerializeField]
    private float SHOOT_ANGLE_HIGH = 90f;

    //水角度の下限
    [SerializeField]
    private float SHOOT_ANGLE_LOW;

    //水角度
    private float shootAngle;

    //水処理カウンタ
    private int frameCounter;

    //水音カウンタ
    private int seCounter;


    //鼻挙動ステート
    private TRUNK_ORDER currentTrunkOrder;
    public TRUNK_ORDER CurrentTrunkOrder
    {
        get { return currentTrunkOrder; }
    }


    //鼻挙動ステート要求
    private TRUNK_ORDER requestTrunkOrder;
    public TRUNK_ORDER RequestTrunkOrder
    {
        get { return requestTrunkOrder; }
    }


    /// <summary>
    /// 60 frames times ONE_FRAME_TIME, so one bubble per second while there is water.
    /// </summary>
    const float BUBBLE_INTERVAL = 60;
    /// <summary>
    /// The stretch closes this share of the gap to its target per 60 FPS frame, through
    /// TimeDeltaFrameClamp1.
    /// </summary>
    public const float SMOOTH_RATE = 0.5f;
    /// <summary>
    /// ChangeShootAngle fires a drop on every call while frameCounter is 0 through 15 (16 calls).
    /// Shoot ramps the speed of odd-numbered drops in that range.
    /// </summary>
    const int WATER_DROP_COUNT = 15;
    float bubbleTimer;


    public Transform StretchAttachObject
    {
        get
        {
            return stretchAttachObject;
        }
    }

    public Transform AttachObject
    {
        get
        {
            return attachObject;
        }
    }

    public Transform ScaleBegin
    {
        get { return scaleBegin; }
    }

    internal bool isHolding()
    {
        // Also true while HOLD has been requested but not yet taken up by UpdateTrunk.
        return currentTrunkOrder == TRUNK_ORDER.HOLD || requestTrunkOrder == TRUNK_ORDER.HOLD;
    }

    /// <summary>
    /// 外からの命令
    /// </summary>
    public CharacterBase.Command.RETURN SetForceCommand(TRUNK_ORDER t)
    {
        // Repeating the current order is refused; any other order replaces a pending one.
        // Requesting DUMMY is accepted but, since UpdateTrunk treats DUMMY as no request, it only
        // cancels what was pending.
        if (currentTrunkOrder != t)
        {
            requestTrunkOrder = t;
            return CharacterBase.Command.RETURN.ACCEPTED;
        }

        return CharacterBase.Command.RETURN.REFUSED;
    }


    public GameObject GetTrunkModel()
    {
        return trunkModel[(byte)TRUNK_RENDERER.DEFAULT];
    }


    /// <summary>
    /// ターゲットを掴む
    /// </summary>
    internal void GrabTarget(Vector3 tag)
    {
        // If GRAB is already current, the command below is refused, but the new targetPosition
        // still redirects the stretch in progress.
        ChangeTrunk(TRUNK_RENDERER.STRETCH);
        targetPosition = tag;

        SetForceCommand(TRUNK_ORDER.GRAB);
    }

    /// <summary>
    /// 伸びた鼻の先の大きさのリセット
    /// </summary>
    internal void ResetTrunkScale()
    {
        Transform tmp = scaleBegin.transform;

        Vector3 dummy = Vector3.one;
        stretchAttachObject.transform.localScale = dummy;
        tmp.localScale = dummy;

    }


    /// <summary>
    /// 鼻を切り替える
    /// </summary>
    internal void ChangeTrunk(TRUNK_RENDERER rnd = TRUNK_RENDERER.DEFAULT)
    {
        // DEFAULT gives active 0 and inactive 1; STRETCH gives 1 and 0. The stretch renderer is
        // enabled either way.
        int activeNum = (byte)rnd;
        int deActiveNum = 1 - (byte)rnd;

        trunkModel[activeNum].SetActive(true);
        stretchRenderer.enabled = true;


        trunkModel[deActiveNum].SetActive(false);

        if (rnd == TRUNK_RENDERER.STRETCH)
        {
            trunkModel[activeNum].transform.localRotation = Quaternion.identity;
        }
    }


    /// <summary>
    /// 鼻レンダラー初期化
    /// </summary>
    internal void InitializeTrunkRenderer(PlayerControl player_)
    {
        player = player_;

        // Bones and models are found by exact child name; if a name occurs twice, the last one
        // visited wins. Skinned meshes with an animation are also registered in the player's
        // MeshBodyList.
        Transform[] childTransforms = GetComponentsInChildren<Transform>();
        foreach (Transform t in childTransforms)
        {
            SkinnedMeshRenderer sm = t.renderer as SkinnedMeshRenderer;

            if (sm && sm.animation)
            {
                player.MeshBodyList.Add(sm);
            }

            switch (t.name)
            {
                case "trunk_model":
                    trunkModel[0] = t.gameObject;
                    break;
                case "trunk_stretch_model":
                    trunkModel[1] = t.gameObject;
                    break;
                case "mesh_trunk_stretch":
                    stretchRenderer = t.renderer;
                    break;

                case "j_scale_1":
                    //鼻の開始位置
                    scaleBegin = t;
                    break;
                case "j_end":
                    //伸びた鼻の先端
                    stretchAttachObject = t;
                    break;
                case "j_attach_object":
                    //鼻の先端
                    attachObject = t;
                    break;
            }
        }

        //通常の鼻で初期化
        ChangeTrunk(TRUNK_RENDERER.DEFAULT);

        //音源追加
        AddAudioSource();
    }


    /// <summary>
    /// 伸びる鼻
    /// </summary>
    private void StretchToTarget()
    {
        //ターゲットのベクトル
        Vector3 normal = targetPosition - scaleBegin.position;

        //回転行列
        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, player.transform.localRotation, Vector3.one);

        //プレイヤーの向きを考慮したベクトル。内積してるよ
        float zv = matrix.m00 * normal.x + matrix.m10 * normal.y + matrix.m20 * normal.z;

        //最小値は0.1
        float zv0 = 0.1f < zv ? zv : 0.1f;

        //だんだんのばしてく。scale 1 is 通常の鼻
        scale = Mathf.Lerp(scale, zv0, TimeDeltaFrameClamp1(SMOOTH_RATE));

        //スケール変更
        scaleBegin.localScale = new Vector3(scale, 1.0f, 1.0f);
        //戻し
        stretchAttachObject.localScale = new Vector3(1.0f / scale, 1.0f, 1.0f);
    }


    /// <summary>
    /// 放水
    /// </summary>
    private void Shoot(bool mode = false, bool drop = false)
    {
        // Nothing is fired and no water is spent while the player is turning.
        if (player.isTurning()) return;

        GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.TrumboShootWater, null);

        float shootBegin = BULLET_VELOCITY;
        float shootAngleTmp = shootAngle;

        //水をはく方向。方向制御不要っぽいので一行で
        float sign = player.isOppositeBodyDirection() ? -1.0f : 1.0f;


        //射撃位置調整
        float zpos;
        // Normal shots start 0.4 to 0.4 + RANDOM_POSITION ahead of the trunk tip (0.4 to 0.6 by
        // default). Roll shots use the player's collision offset instead.
        if (!mode)
        {
            zpos = UnityEngine.Random.value * RANDOM_POSITION + 0.4f;
        }
        else
        {
            zpos = player.CollisionOffset.x;
        }
        float sendzpos = zpos * sign;
        Vector3 randX_;

        // Vertical jitter is ±RANDOM_POSITION/2, ±0.1 by default.
        randX_ = new Vector3(sendzpos, (UnityEngine.Random.value - 0.5f) * RANDOM_POSITION, 0.05f);

        //水弾撃ち出す命令
        if (!mode)
        {
            // Full speed on even frames or after the first WATER_DROP_COUNT frames. Otherwise the
            // speed scales with the count: frameCounter 5 gives 30 × 5/15 = 10.
            if (WATER_DROP_COUNT < frameCounter || (frameCounter & 1) == 0)
            {
                shootBegin = BULLET_VELOCITY;
            }
            else
            {
                shootBegin = BULLET_VELOCITY * (frameCounter / (float)WATER_DROP_COUNT);
            }
        }
        else
        {
            shootBegin = BULLET_VELOCITY;
        }

        shootAngleTmp = shootAngle;
        if (player.isOppositeBodyDirection())
        {
            // Facing the opposite way mirrors the shot by negating both the speed and the angle.
            shootBegin = -shootBegin;
            shootAngleTmp = -shootAngleTmp;
        }

        Vector3 tmpRand = MathBase.ApplyZ_X(shootBegin, shootAngleTmp);


        //プレイヤー移動に応じて生成
        if (player.isRunning())
        {
            // Running or jumping adds the player's own motion, so the water keeps pace with the
            // player.
            tmpRand += player.isNormalBodyDirection() ? player.RunningVelocity : -player.RunningVelocity;
        }
        else if (player.isJumping())
        {
            tmpRand += player.rigidbody.velocity;
        }

        //射撃位置調整
        randX_ = MathBase.ApplyZ(randX_, shootAngleTmp);



        const MainMenu.PREFAB BULLET = MainMenu.PREFAB.bulletWater;
        Vector3 tmp;
        if (!mode)
        {
            tmp = attachObject.position + randX_;
        }
        else
        {
            // Roll shots spawn around the player's body, raised by CollisionOffset.y, not at the
            // trunk tip.
            tmp = player.transform.position + new Vector3(0, player.CollisionOffset.y) + randX_;
        }
        BulletWater water = (BulletWater)S_BulletBase.CreateBullet(BULLET, tmp, player);

        //大きさをランダムに
        water.transform.localScale = new Vector3(1 + UnityEngine.Random.value * RANDOM_SCALE, 1 + UnityEngine.Random.value * RANDOM_SCALE, 1);

        // drop is true only for the early shots that ChangeShootAngle fires while frameCounter is
        // at most WATER_DROP_COUNT.
        water.FirstBullet = drop;

        //たまに珠をだす
        if ((frameCounter & 31) == 0 && !mode)
        {
            // In normal mode this runs when frameCounter is 0, 32, 64 and so on. It plays the
            // three random water sounds in turn through seCounter % 3, and creates the muzzle
            // effect only on frame 0.
            water.SplashBullet = true;
            SoundControl.PlaySE(SoundControl.SE_ID.Water_Random_1 + seCounter++ % 3);
            if (frameCounter == 0)
            {
                mazzle = MainMenu.CreateInstance(MainMenu.PREFAB.waterMazzle, attachObject.position);
            }
        }


        //音
        if (!audioSource.isPlaying)
        {
            // The looping shoot sound is started only when this object's audioSource is idle, so
            // it isn't restarted on every shot.
            SoundControl.PlaySE("Water_Shoot_Lp", this);
        }

        //今生まれた水弾のレイヤー
        MainMenu.SetLayer(water.gameObject, (int)CharacterBase.LAYER.PLAYER_ATTACK);

        //移動制御
        water.rigidbody.velocity = tmpRand;

        //放水は水減らす
        player.WaterAmount -= 1;
    }


    /// <summary>
    /// 捕まっている
    /// </summary>
    private void ActionHang()
    {
        // The trunk's length follows the spring-to-swing-spot distance plus 1: a distance of 2
        // gives scale 3, and the tip is scaled by 1/3 to keep its own size.
        scale = (player.Spring.position - player.SwingSpot.transform.position).magnitude + 1.0f;

        scaleBegin.localScale = new Vector3(scale, 1.0f, 1.0f);
        stretchAttachObject.localScale = new Vector3(1.0f / scale, 1.0f, 1.0f);


        //プレイヤー位置調整
        player.transform.position += player.SwingSpot.transform.position - stretchAttachObject.position;

        //伸びた鼻表示
        if (!stretchRenderer.enabled && player.isBlinking())
        {
            //ダメージ時の点滅中は表示しちゃ駄目
            stretchRenderer.enabled = true;
        }

    }


    /// <summary>
    /// 掴む挙動
    /// </summary>
    private void ActionTrunkGrab()
    {
        // The flag clearing after the switch keeps CHANGEABLE off, so UpdateTrunk's automatic
        // return to IGNORE cannot fire during a grab. GRAB_END has no case and holds until a new
        // order arrives.
        float tmp;

        switch (actionStep)
        {
            // First tick of a grab: it straightens the trunk, resets the scales to 1 and moves on
            // to stretching on the next tick.
            case TRUNK_STEP.DUMMY:
                //角度0
                scaleBegin.localRotation = Quaternion.identity;

                //スケールリセット
                Transform tmpTrans = scaleBegin.transform;

                Vector3 tmpScale = Vector3.one;
                stretchAttachObject.transform.localScale = tmpScale;
                tmpTrans.localScale = tmpScale;

                //scaleリセット
                scale = 1.0f;

                actionStep = TRUNK_STEP.GRAB_STRETCH;

                break;
            // Stretching ends when the tip is within 0.8 units of the target (squared 0.64). It
            // shrinks first only when the trunk is still longer than normal.
            case TRUNK_STEP.GRAB_STRETCH:

                //鼻が伸びる
                StretchToTarget();

                //鼻がくっついたらおしまい
                if ((targetPosition - stretchAttachObject.position).sqrMagnitude < 0.8f * 0.8f)
                {
                    //素早い行動で鼻を伸ばしているときにスケールが小さいと上手くひっつかないので鼻を縮め操作を追加
                    actionStep = (1.0f < scale) ? TRUNK_STEP.GRAB_SHRINK : TRUNK_STEP.GRAB_END;
                }

                break;
            case TRUNK_STEP.GRAB_SHRINK:
                // The previous scale is kept so the player moves by the amount just shrunk: scale
                // 3 → 2 moves the player 1 unit along the trunk toward the tip.
                tmp = scale;
                scale = Mathf.Lerp(scale, 1.0f, TimeDeltaFrameClamp1(0.5f));

                // The scale snaps to 1 below 1.1 so the Lerp doesn't approach forever; the
                // player's action step is ended at the same moment.
                if (scale < 1.1f)
                {
                    scale = 1.0f;
                    actionStep = TRUNK_STEP.GRAB_END;
                    player.ActionStep = CharacterBase.ACTION_STEP.END;
                }

                scaleBegin.localScale = new Vector3(scale, 1.0f, 1.0f);
                stretchAttachObject.localScale = new Vector3(1.0f / scale, 1.0f, 1.0f);

                //鼻の縮みにあわせて移動
                player.transform.position +=
                    (tmp - scale) * (stretchAttachObject.position - scaleBegin.position).normalized;
                break;
        }

        //アニメ終了フラグを下ろす
        SetAnimeFlagOff(ANIME_FLAG.CHANGEABLE | ANIME_FLAG.ANIME_END);

        //伸びた鼻表示
        if (!stretchRenderer.enabled && player.isBlinking())
        {
            //ダメージ時の点滅中は表示しちゃ駄目
            stretchRenderer.enabled = true;
        }
    }


    /// <summary>
    /// ターゲット方向をむく
    /// </summary>
    internal void ResetTrunkAngle()
    {
        trunkModel[(byte)TRUNK_RENDERER.DEFAULT].transform.localRotation = Quaternion.identity;
    }


    /// <summary>
    /// 方向調整法
    /// </summary>
    private void ChangeShootAngle()
    {
        // The angle moves by SHOOT_ANGLE_SPEED per call and is clamped: with the defaults, 88
        // becomes 90, and a further up input stays at 90. Down input stops at SHOOT_ANGLE_LOW, 0
        // unless set.
        if (player.isLever8DirectionUp())
        {
            //PadBufferを消す
            player.ClearPadBuffer();

            //上に向けた時
            shootAngle += SHOOT_ANGLE_SPEED;

            if (SHOOT_ANGLE_HIGH < shootAngle)
            {
                shootAngle = SHOOT_ANGLE_HIGH;
            }
        }
        else if (player.isLever8DirectionDown())
        {
            //上から下の分岐
            shootAngle -= SHOOT_ANGLE_SPEED;

            if (shootAngle < SHOOT_ANGLE_LOW)
            {
                shootAngle = SHOOT_ANGLE_LOW;
            }
        }


        trunkModel[(byte)TRUNK_RENDERER.DEFAULT].transform.localRotation = Quaternion.Euler(0, 0, shootAngle);


        // Every call also fires: a drop on each of the first 16 calls, then a normal shot on even
        // frames only.
        if (frameCounter <= WATER_DROP_COUNT)
        {
            //放水直後は水粒射出
            Shoot(false, true);
        }
        else if ((frameCounter & 1) == 0)
        {
            //水弾
            Shoot();
        }

        frameCounter++;
    }

    /// <summary>
    /// 放水
    /// </summary>
    private void ActionTrunkShoot()
    {

        // DUMMY is the first tick after SHOOT is taken up.
        if (actionStep == TRUNK_STEP.DUMMY)
        {
            SetAnime("shoot");

            seCounter = 0;
            // Holding up at the start aims straight at the upper limit; otherwise the shot starts
            // at the default 45 degrees.
            shootAngle = player.Lever4Direction == CharacterBase.DIR4.UP ? SHOOT_ANGLE_HIGH : SHOOT_ANGLE_DEFAULT;

            trunkModel[(byte)TRUNK_RENDERER.DEFAULT].transform.localRotation = Quaternion.Euler(0, 0, shootAngle);
            player.NoOptionalAnime = true;

            frameCounter = 0;

            // Fires the first shot on this same tick.
            ChangeShootAngle();

            // GRAB_STOP stands for the step where water is being sprayed.
            actionStep = TRUNK_STEP.GRAB_STOP;
        }
        else if (actionStep == TRUNK_STEP.GRAB_STOP)
        {
            
            bool end = false;
            // Spraying goes on while there is water and the shoot button is held; releasing the
            // button or running dry ends it.
            if (0 < player.WaterAmount)
            {
                //水切れるまでは放水継続
                ChangeShootAngle();

                //放水ボタン押してる間も放水継続
                if (player.CheckPadButton(player.PadStatus, PAD_BUTTON.SHOOT) == false)
                {
                    end = true;
                }
            }
            else
            {
                //水切れたら強制的に終了
                end = true;
            }

            if (end)
            {
                //放水終わるのね
                SetAnime("shoot_end");

                //銃口からエフェクト消滅
                ClearMazzle();

                // GRAB_SHRINK stands for winding down: the trunk eases back while shoot_end plays.
                actionStep = TRUNK_STEP.GRAB_SHRINK;
            }

        }
        else if (actionStep == TRUNK_STEP.GRAB_SHRINK)
        {
            //鼻の角度を徐々に戻す
            trunkModel[(byte)TRUNK_RENDERER.DEFAULT].transform.localRotation = Quaternion.Slerp(trunkModel[(byte)TRUNK_RENDERER.DEFAULT].transform.localRotation, Quaternion.identity, 0.15f);


            // isAnimeEnd reflects base.Update, which UpdateTrunk runs after this handler, so the
            // end is seen one tick after the clip stops.
            if (isAnimeEnd())
            {
                //止まってよ
                SetIdle();

                //角度リセット
                ResetTrunkAngle();
            }
        }


        //モデルの口からのパーティクル追従
        if (mazzle && actionStep < TRUNK_STEP.GRAB_SHRINK)
        {
            // The muzzle follows the tip only at DUMMY (0) and GRAB_STOP (2), both below
            // GRAB_SHRINK (3). When facing the other way it is turned 180 degrees about y, keeping
            // the tip's z angle.
            mazzle.transform.position = attachObject.position;
            mazzle.transform.rotation = player.isNormalBodyDirection() ?
                attachObject.rotation : Quaternion.Euler(0, 180, attachObject.rotation.eulerAngles.z);
        }
    }

    private void SetIdle()
    {
        player.NoOptionalAnime = false;
        SetAnime("idle");
        SetForceCommand(TrunkControl.TRUNK_ORDER.IGNORE);
        ResetTrunkAngle();
    }

    internal void StopShooting()
    {
        // If the model has no clip named "x", SetAnime marks the animation ended with NO_DATA.
        SetAnime("x");
        SetForceCommand(TrunkControl.TRUNK_ORDER.IGNORE);
        player.NoOptionalAnime = false;

        ResetTrunkAngle();
        ResetTrunkScale();

        if(audioSource.isPlaying){
            audioSource.Stop();    
        }
        ClearMazzle();
    }

    internal void ClearMazzle()
    {
        if (mazzle)
        {
            // Stops the first child's particle system and adds a ParticlePlay to the muzzle; the
            // mazzle reference itself is kept.
            mazzle.transform.GetChild(0).particleSystem.Stop();
            mazzle.AddComponent<ParticlePlay>();
        }
        // The player's loop sound is stopped even when there is no muzzle effect.
        player.AudioSourceLoop.Stop();
    }


    //周囲に水を噴出する技
    private void ActionTrunkRollShoot()
    {
        switch (actionStep)
        {
            case TRUNK_STEP.DUMMY:
                {
                    // Up to 36 shots spread evenly over 360 degrees: 36 water gives 10-degree
                    // steps, 12 water gives 30. With no water, n is 0, the float division gives
                    // infinity and the loop fires nothing.
                    int n = player.WaterAmount < 36 ? player.WaterAmount : 36;
                    float d = 360.0f / n;

                    shootAngle = 0;
                    for (int i = 0; i < n; i++)
                    {
                        Shoot(true);
                        shootAngle += d;

                        // Each Shoot(true) spends one water unless the player is turning, so the
                        // loop can also stop early here.
                        if (player.WaterAmount <= 0) break;

                    }

                    SoundControl.PlaySE(SoundControl.SE_ID.Water_Random_1 + seCounter++ % 3);
                    // After a 0.25 second wait, counted by GameControl.CheckWaitTime, the order
                    // returns to IGNORE.
                    waitTimer = 0.25f;
                    actionStep = TRUNK_STEP.GRAB_STRETCH;
                }

                break;

            case TRUNK_STEP.GRAB_STRETCH:
                if (GameControl.CheckWaitTime(ref waitTimer))
                {
                    //終了
                    SetForceCommand(TRUNK_ORDER.IGNORE);
                }

                break;
        }
    }



    /// <summary>
    /// 鼻挙動処理
    /// </summary>
    internal void UpdateTrunk()
    {
        //挙動ステートの変化
        if (requestTrunkOrder != TRUNK_ORDER.DUMMY)
        {
            // A pending order is taken up here, and actionStep restarts at DUMMY so the new
            // handler begins from its first step.
            currentTrunkOrder = requestTrunkOrder;
            //dummy代入により挙動ステートは初期化される
            requestTrunkOrder = TRUNK_ORDER.DUMMY;
            actionStep = TRUNK_STEP.DUMMY;
        }

        switch (currentTrunkOrder)
        {
            case TRUNK_ORDER.GRAB:
                ActionTrunkGrab();
                break;
            case TRUNK_ORDER.SHOOT:
                ActionTrunkShoot();
                break;
            case TRUNK_ORDER.ROLL_SHOOT:
                ActionTrunkRollShoot();
                break;
            case TRUNK_ORDER.HANG:
                ActionHang();
                break;
        }



        //バブル放出
        if (0 < player.WaterAmount && GameControl.CheckWaitTime(ref bubbleTimer))
        {
            MainMenu.CreateInstance(MainMenu.PREFAB.waterBubble, attachObject.transform.position);
            // The bubble timer is re-armed to one second after each bubble.
            bubbleTimer = BUBBLE_INTERVAL * ONE_FRAME_TIME;
        }


        // FrameControl runs here, after the handler, and updates frame and ANIME_END for this
        // tick.
        base.Update();


        //アニメーションが終わったら鼻の命令を解除
        if (CheckAnimeFlag(ANIME_FLAG.CHANGEABLE | ANIME_FLAG.ANIME_END, ANIME_FLAG.CHANGEABLE | ANIME_FLAG.ANIME_END)
            && currentTrunkOrder != TRUNK_ORDER.ROLL_SHOOT)
        {
            // Requires both CHANGEABLE and ANIME_END, which in practice means SetAnime failed to
            // find a clip. ROLL_SHOOT is excluded because it ends only through its own timer.
            SetForceCommand(TRUNK_ORDER.IGNORE);
        }
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    protected new void Update()
    {
        //前のフレームでやらないと最終フレームが再生できないぞ？
    }
}
