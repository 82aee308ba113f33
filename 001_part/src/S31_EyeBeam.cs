/*
 * A timed eye-beam attack. Start spawns a warning mark at this object's position, two hidden beams
 * from the left and right eye objects to it, and a muzzle flash on the left eye. UpdateBullet then
 * steps through FLYING, HIT, BREAK and END_WAIT: once a hit lands or the flight timer runs out, an
 * explosion is spawned here and both beams are shown and kept aimed from the eyes for about a
 * second. After that, every spawned effect and this object are destroyed. setEyePosition must be
 * called before Start, which reads both eye transforms.
 */
using UnityEngine;

public class S31_EyeBeam : S_BulletBase {
    public static Object beamObject = null;
    public static Object markObject = null;
    public static Object fireObject = null;

    public static Object eyeFlash1Object = null;
    public static Object eyeFlash2Object = null;

    private GameObject flashEffectObject = null;
    private GameObject[] beamEffectObject = new GameObject[2];
    private GameObject markEffectObject = null;

    /// <summary>
    /// Index 0 is the left eye and 1 the right; index 0 also anchors the flash.
    /// </summary>
    protected GameObject[] eyeGameObject = new GameObject[2];

    private bool isLastBoss1 = false;


    //リソースの初期化
    public static Object Initialize() {

        // Unity's Object bool test is false for null, so each effect prefab is loaded once and
        // shared by all instances, while the bullet prefab returned at the end is loaded on every
        // call.
        if (!eyeFlash1Object) {
            eyeFlash1Object = Resources.Load("Prefabs/Effects/F_A_Last_Eye_Muzzle_01");
        }
        if (!eyeFlash2Object) {
            eyeFlash2Object = Resources.Load("Prefabs/Effects/F_A_Last_Eye_Muzzle_02");
        }

        if (!beamObject) {
            beamObject = Resources.Load("Prefabs/Effects/F_A_Last_Eye_Beam");
        }
        if (!markObject) {
            markObject = Resources.Load("Prefabs/Effects/F_A_Last_Eye_Marking");
        }
        if (!fireObject) {
            fireObject = Resources.Load("Prefabs/Effects/F_A_Last_Eye_Explosion");
        }
        return Resources.Load("Prefabs/Enemy/S31_EyeBeam");
    }


    private void Start() {
        bulletLifeTimer = bulletLife;

        // リソース初期化
        Initialize();

        // 予告線
        markEffectObject = Instantiate(markObject, transform.position, Quaternion.identity) as GameObject;
        markEffectObject.transform.parent = MainMenu.GetInstance.GetEffectTransform;
        MainMenu.SetShadowOff(markEffectObject);

        // ビーム
        for (int i = 0; i < 2; i++) {
            Vector3 v = transform.position - eyeGameObject[i].transform.position;
            // Rotating LookRotation(-v) by 90 degrees about Y turns the prefab's local +X axis
            // along v, so each beam points from its eye to this object.
            Quaternion q = Quaternion.LookRotation(-v) * Quaternion.Euler(0f, 90f, 0f);
            beamEffectObject[i] = Instantiate(beamObject, eyeGameObject[i].transform.position, q) as GameObject;
            beamEffectObject[i].transform.parent = MainMenu.GetInstance.GetEffectTransform;
            MainMenu.SetShadowOff(beamEffectObject[i]);
            beamEffectObject[i].SetActive(false);
        }

        // フラッシュ
        Object flash = isLastBoss1 ? eyeFlash1Object : eyeFlash2Object;
        flashEffectObject = Instantiate(flash, eyeGameObject[0].transform.position, Quaternion.identity) as GameObject;
        flashEffectObject.transform.parent = eyeGameObject[0].transform;
        MainMenu.SetShadowOff(flashEffectObject);


        SoundControl.PlaySE("LastBoss_BeamHit", this, float.MaxValue);
    }


    private void ShootBeam() {
        // ビーム表示
        Vector3 bulletPos = Vector3.zero;
        for (int i = 0; i < 2; i++) {
            beamEffectObject[i].SetActive(true);
            bulletPos += beamEffectObject[i].transform.position;
        }
        // Averaging the two beam positions places the sound between the eyes; with eyes at x -1
        // and 1 it plays at x 0.
        bulletPos /= 2f;
        bulletPos.z = 0; // パンポット 中心にいるため強制的に寄せる
        SoundControl.PlaySE("LastBoss_Beam02", bulletPos);
        SoundControl.PlaySE("LastBoss_BeamHit02", this, float.MaxValue);
    }

    private void setBeamRotation() {
        // 表示を途中から消す
        if (bulletLifeTimer < 0.7f) {
            // In BREAK this runs before the timer is decremented, so with the timer reset to 1 at
            // HIT the beams vanish on the update after the timer drops below 0.7, roughly 0.3
            // seconds after firing.
            beamEffectObject[0].SetActive(false);
            beamEffectObject[1].SetActive(false);
        }

        // 回転処理
        for (int i = 0; i < 2; i++) {
            Vector3 v = transform.position - eyeGameObject[i].transform.position;
            Quaternion q = Quaternion.LookRotation(-v) * Quaternion.Euler(0f, 90f, 0f);

            beamEffectObject[i].transform.position = eyeGameObject[i].transform.position;
            beamEffectObject[i].transform.localRotation = q;
        }

        // エフェクト破棄時
        if (flashEffectObject != null) {
            // Unity's null check is also true for a destroyed object, so the flash is only moved
            // while it still exists.
            flashEffectObject.transform.position = eyeGameObject[0].transform.position;
        }
    }


    public void setEyePosition(GameObject left, GameObject right, bool isBoss1) {
        eyeGameObject[0] = left;
        eyeGameObject[1] = right;
        isLastBoss1 = isBoss1;
    }


    // 攻撃用 コリジョン関係の情報取得
    protected override void SetCollide(GameObject other) {
        // Only a flying beam can register a hit, and the collider is disabled after the first one.
        if (actionStep != ACTION_STEP.FLYING)
            return;

        // 攻撃が当たるか
        damageCharacter = CharacterBase.GetCharacterBase(other);
        if (isHitBullet(other)) {
            actionStep = ACTION_STEP.HIT;
            collider.enabled = false;
        }
    }


    // 動き
    protected override void UpdateBullet() {
        switch (actionStep) {
            case ACTION_STEP.FLYING:
                if (0f < bulletLifeTimer) {
                    bulletLifeTimer -= Time.deltaTime;
                }
                else {
                    actionStep = ACTION_STEP.HIT;
                }
                break;
            case ACTION_STEP.HIT:
                // ビーム発射
                bulletLifeTimer = 1f;

                // 爆発エフェクト
                GameObject effect = Instantiate(fireObject, transform.position, Quaternion.identity) as GameObject;
                effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
                MainMenu.SetShadowOff(effect);
                SetAttackPower(effect);

                // The timer was just reset to 1, giving BREAK a one-second window, and the beams
                // are aimed before ShootBeam shows them so they appear at the current eye
                // positions.
                setBeamRotation();
                ShootBeam();

                actionStep = ACTION_STEP.BREAK;
                break;
            case ACTION_STEP.BREAK:
                setBeamRotation();
                if (0f < bulletLifeTimer) {
                    bulletLifeTimer -= Time.deltaTime;
                    // The warning mark is hidden once the timer drops under 0.8, about 0.2 seconds
                    // after the beam fires.
                    if (0.8f > bulletLifeTimer) {
                        markEffectObject.SetActive(false);
                    }
                }
                else {
                    actionStep = ACTION_STEP.END_WAIT;
                }
                break;
			case ACTION_STEP.END_WAIT:
			    // The flash, beams and mark are parented to other transforms, so each is destroyed
			    // explicitly along with this object.
			    Destroy(flashEffectObject);
				Destroy(beamEffectObject[0]);
				Destroy(beamEffectObject[1]);
				Destroy(markEffectObject);
				Destroy(gameObject);
				break;
		}
    }
}
