/*
 * One-way platform. Its collider turns solid only for a player who enters the trigger while moving
 * down or standing still, and whose position from two steps earlier is above the platform's top.
 * OnTriggerEnter records the player; the next FixedUpdate checks that player, then clears the
 * record. When the check passes, the platform becomes the player's ThroughFloor and turns the
 * previous one back into a trigger. OnDestroy clears the player's reference if it still points
 * here.
 */
using UnityEngine;

public class ThroughPlatform : GfMonoBehaviour
{
    // 一致フレームでの判定用
    private bool        onTriggerEnter  = false;
    private PlayerControl       checkOther   = null;

    private float topY;

    void Start()
    {
        Bounds b = this.gameObject.collider.bounds;
        // topY is the world top of the collider's bounds, taken once at Start (center y 5, extents
        // y 0.5 gives 6).
        this.topY = b.center.y + b.extents.y;
    }
    void OnTriggerEnter(Collider other)
    {
        PlayerControl otherPlayerControl = other.GetComponent<PlayerControl>();
        if (otherPlayerControl)
        {
            this.checkOther = otherPlayerControl;
            this.onTriggerEnter = true;
        }
    }
    
    void OnDestroy()
    {
        //isTroggerは上下から登れるようにするために
        //プレイヤーの移動ベクトルを参照して切り替えている。

        //しかし、物理演算を止めた状態でもバグが発生することがある。
        //回避のために、わざと　踏み台を消すときに
        //プレイヤーにフラグがのこっていたら端O化するようにしている。
        PlayerControl player = GameControl.GetInstance.Player;
        if (player.ThroughFloor == this.gameObject)
        {
            player.ClearThroughFloor();
        }
    }

    void FixedUpdate()
    {
        if (this.onTriggerEnter)
        {
            if (this.checkOther)
            {
                if (this.checkOther.VirtualVelocity.y <= 0.0f)
                {
                    // Using the position from two steps back tests where the player was before
                    // entering, so a player moving up through the platform stays below topY and
                    // passes through.
                    if (topY < this.checkOther.OldOldPosition.y)
                    {
                        this.collider.isTrigger = false;
                        // もしまだ下に何か敷いていたら戻す　つかまれた立ち床用
                        if (this.checkOther.ThroughFloor)
                        {
                            this.checkOther.ThroughFloor.collider.isTrigger = true;
                        }
                        this.checkOther.ThroughFloor = this.gameObject;
                    }
                }
            }

            // クリア
            this.checkOther = null;
            // The record is cleared whether or not the platform turned solid, so each enter is
            // checked in one FixedUpdate only.
            this.onTriggerEnter = false;
        }
    }
}
