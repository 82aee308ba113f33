/*
 * Makes an ice edge solid only on frames when TriggerEnter was called. Each LateUpdate copies that
 * per-frame flag into the collider, sets the animator's isFreeze to its inverse, then clears it. A
 * player-damage event from an attached DamageObject breaks the edge for good: the collider is
 * disabled and the handler unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 氷の縁
/// </summary>
public class FreezeEdge : ButtonBase {
    private AnimatorScript animator = null;
    private bool isEnterTrigger = false;
    private bool isBreak = false;

    #region monobehaviour method

    protected new void Start() {
        base.Start();

        this.animator = base.GetComponent<AnimatorScript>();

        DamageObject damage = base.GetComponent<DamageObject>();
        if (damage) {
            damage.playerDamageEventHandle += PlayerDamage;
        }
    }

    /// <summary>
    /// The handler removes itself first, so it runs at most once; isBreak then keeps LateUpdate
    /// from enabling the collider again.
    /// </summary>
    private void PlayerDamage(DamageObject damageObject) {
        damageObject.playerDamageEventHandle -= PlayerDamage;

        base.collider.enabled = false;
        this.isBreak = true;
    }

    protected new void Update() {
        base.Update();
    }

    #endregion

    private void LateUpdate() {
        if (this.animator) {
            this.animator.SetBool("isFreeze", !isEnterTrigger);
        }

        if (this.isBreak) {
            base.collider.enabled = false;
        }
        else {
            base.collider.enabled = this.isEnterTrigger;
        }

        // Cleared at the end of every LateUpdate, so the collider stays enabled only while
        // TriggerEnter keeps being called earlier in each frame.
        this.isEnterTrigger = false;
    }

    #region ButtonBase method

    public override void TriggerEnter( ButtonType option ) {
        this.isEnterTrigger = true;
    }

    #endregion
}
