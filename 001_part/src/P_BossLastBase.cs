/*
 * Drives the final boss's three attacks: homing missiles, eye lasers and lobbed cannon or bomb
 * balls. CharacteristicAction sends each attack order to a frame-driven step machine,
 * ActionMouthShootAttack or ActionEyeShootAttack, which calls enemyShoot at the set frame;
 * enemyShoot then picks the spawning method from the current order. Cannon shots and eye beams set
 * SleepAI. CheckEnemyWake clears it once the bullets kept in cannonBallObject and
 * cannonLastBallObject are gone or report isDestroy. The cannon fields are filled by
 * setCannonParameter and advanced on each shot, so each volley needs that setup step first.
 */
using UnityEngine;

/// <summary>
///ラスボスの基幹クラス
/// </summary>
public class P_BossLastBase : P_BossBase
{
	/// <summary>ラスボスのアクションを伴う行動</summary>
	public enum BOSS_LAST_ORDER : byte
	{
		/// <summary>対象者狙いのミサイル</summary>
		ATK_MISSILE = 24,
		/// <summary>目のレーザー</summary>
		ATK_EYE_BEAM,
		/// <summary>テニスボールの発射</summary>
		ATK_CANNON_BALL,

		MAX,
		/// <summary>P06_BossLast2 keeps still in these; nothing gives them yet.</summary>
		SPECIAL_ATTACK,
		IDLE_L,
		IDLE_L_PLUS,
	}

	/// <summary>ラスボスのアクションのモーションテーブル</summary>
	public enum BOSS_LAST_TABLE : byte
	{
		/// <summary>テニスボールを出す</summary>
		BOMB_START	= 45,
		/// <summary>目ビームを出す</summary>
		LASER_START,
		/// <summary>ミサイルを出す</summary>
		MISSILE_START,
		/// <summary>撤退シーン</summary>
		DEAD_END,

		MAX,
	}

	protected GameObject emitterMouth;		// 弾エミッタ
	protected GameObject emitterHead;		// 弾エミッタ3
	protected GameObject[] emitterEyes = new GameObject[2];// 弾エミッタ2

	protected Object missileObject;			// ミサイルオブジェクト
	protected Object eyeLaserObject;		// Eyeビームオブジェクト
	private Object muzzleMissileObject;		// ミサイルマズルオブジェクト
	private Object muzzleCannonObject;		// キャノンマズルオブジェクト

	[SerializeField]
	protected float MissileSpeed = 10.0f;		// ミサイルのスピード
	[SerializeField] 
	protected float MissileHomingRate = 100.0f;	// ミサイルの誘導半径
	[SerializeField] 
	protected float MissileHomingStart = 2.5f;	// ミサイルの誘導開始時間

	protected GameObject cannonLastBallObject;		// キャノンの弾1オブジェクト
	protected GameObject cannonBallObject;			// キャノンの弾2オブジェクト
	/// <summary>
	/// Number of balls in one cannon volley. It also sets the volley's spread and, when it is 1,
	/// switches ball selection to a random roll.
	/// </summary>
	protected int cannonShootCount = 3;				// キャノンの弾の連数
	[SerializeField]
	protected int CannonAttackRate = 3;				// キャノンのレベル3までの通常攻撃確率
	protected int eyeBeamCount = 1;					// レーザーの連続攻撃数

	/// <summary>
	/// Counts down from cannonShootCount as shots fire. The shot whose decremented value equals
	/// cannonBallNumber becomes the cannon ball; the others become bombs.
	/// </summary>
	private int cannonShootCounter;		// キャノンのカウンタ
	private int cannonBallNumber;		// キャノンの弾での数
	private float cannonStartPos;		// キャノンの開始位置
	private float cannonWidth;			// キャノンの幅
	/// <summary>
	/// Set in shootCannon when boss Hp is below 20. cannonBallReturn reads it to decide whether the
	/// player is locked into a fall.
	/// </summary>
	private bool isLastCannon;			// キャノンのラス弾

	/// <summary>
	/// Upper bound passed to getRandomInt for single-shot volleys. Each shot raises it by one, and
	/// it drops back to 2 whenever the spawned ball carries S29_CannonBallBoss.
	/// </summary>
	private int attackBombCount = 2;			// キャノンの爆弾タイプ数
	private float mouthShootFrame;				// 発射フレーム×60
	private int mouthShootCount;				// 発射するショット数

	private float eyeShootWaitFrame;			// 休憩フレーム
	private float eyeShootMotionTime;			// モーション切替時間
	private float eyeShootMotionTimer;			// モーション切替時間タイマー
	private int eyeShootCount;					// 目からの発射するショット数
	private int eyeShootEffectCount;			// 目からの発射したショット数

	/// <summary>
	/// 初期化
	/// </summary>
	protected void Awake()
	{
		base.Awake();

		// 各オブジェクトを取得
		missileObject	= S25_RapidMissile.Initialize();
		eyeLaserObject	= S31_EyeBeam.Initialize();

		// ミサイルマズル取得
		if (!muzzleMissileObject) {
			muzzleMissileObject = Resources.Load("Prefabs/Effects/F_A_Last_Missile_Mazzle");
		}
		// キャノンマズルを取得
		if (!muzzleCannonObject) {
			muzzleCannonObject = Resources.Load("Prefabs/Effects/F_A_Last_Tennis_Muzzle");
		}

		isLastBoss = true;
	}

	/// <summary>
	/// コマンドを参照して、独自のコマンドテーブルを決定し返す
	/// </summary>
	protected virtual BOSS_LAST_TABLE getCommandTblFromOrder(BOSS_LAST_ORDER order)
	{
		// Any order not matched below falls through the default label into the missile case, so it
		// maps to MISSILE_START.
		BOSS_LAST_TABLE tbl = BOSS_LAST_TABLE.BOMB_START;

		switch(order) {
		case BOSS_LAST_ORDER.ATK_CANNON_BALL:	tbl = BOSS_LAST_TABLE.BOMB_START;	break;
		case BOSS_LAST_ORDER.ATK_EYE_BEAM:
			// キャラによって処理分岐
			if (characterId == CHARACTER_ID.P05_BOSSLAST1) {
				tbl = BOSS_LAST_TABLE.LASER_START;
			} else {
				tbl = (BOSS_LAST_TABLE)1;
			}
			break;
		default:
		case BOSS_LAST_ORDER.ATK_MISSILE:		tbl = BOSS_LAST_TABLE.MISSILE_START;break;

		}

		return tbl;
	}

	#region 攻撃処理
	/// <summary>
	/// ミサイルを発射する(誘導を使って遅い号令で撃つ)
	/// </summary>
	private void shootMissile()
	{
		// Three angles on each side, mirrored around 90 (20/160, 40/140, 60/120), so the six
		// missiles fan out evenly from the mouth.
		float[]	angles = new float[6] { 20, 40, 60, 120, 140, 160 }; // 発射方向
		GameObject emitter = emitterMouth;	// 発射口
		for (int i = 0; i < 6; i++) {
			// 弾発射
			GameObject bullet = Instantiate(missileObject, emitter.transform.position, emitter.transform.rotation) as GameObject;
			// Missiles are parented to the shared effect transform rather than to the boss, so
			// they do not follow the boss's movement.
			bullet.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			// 影を消す
			MainMenu.SetShadowOff(bullet);
			// パラメータ設定
			S25_RapidMissile missile = bullet.GetComponent<S25_RapidMissile>();
			missile.SetMissileAngle(angles[i], MissileSpeed, MissileHomingRate);
			missile.HomingStartTime = MissileHomingStart;
			missile.BulletLife = 6.0f;
			// Registers this boss as the missile's owner. The false argument's meaning lies in
			// S25_RapidMissile.
			missile.SetDisappearBullet(this, false);
		}
		// マズル生成
		GameObject mazzleEmitter = Instantiate(muzzleMissileObject, emitter.transform.position, emitter.transform.rotation) as GameObject;
		// The muzzle flash is parented to the emitter, so unlike the missiles it moves with the
		// mouth.
		mazzleEmitter.transform.parent = emitter.transform;
		// 影を消す
		MainMenu.SetShadowOff(mazzleEmitter);
	}

	/// <summary>
	/// 最後の本キャノン弾ならば、プレイヤーをおちる状態にする
	/// </summary>
	private void cannonBallReturn()
	{
		// 最後のキャノン弾ならば
		if (isLastCannon) {
			// Acts only after the final ball. It freezes the player's X position, blocks pad input
			// and clears buffered input. A 10-unit downward raycast against the given layer mask
			// then looks for ground; if nothing is hit, the Y freeze is cleared so the player
			// falls normally.
			RaycastHit hit;
			PlayerControl player = GameControl.GetInstance.Player;
			// 落下フラグを立てる
			player.rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
			// 着地見切れを参照しない
			player.SetStatusFlagOn(CharacterBase.STATUS_FLAG.IGNORE_PAD);
			player.ClearPadBuffer();
			player.ClearPadLever();
			// 着地点の判断(ラスボスステージでいったん着地したい時がある）
			if (!Physics.Raycast(
					player.transform.position, Vector3.down, out hit, 10.0f, 
					73984
					)) 
			{
				// なければ（端にいたり、ダウンポイントにいる時はここに来る）通常落下にする
				player.rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
			}
		}
	}

	/// <summary>
	/// 大砲の弾を発射
	/// </summary>
	/// <param name="ballType">弾の種類</param>
	private void shootCannon(bool ballType)
	{
		// Builds one ball aimed at the column held in cannonStartPos, not at the player's X. Its
		// height is the player's ground height plus 2, and it keeps the player's Z.
		string	prefabFile;
		PlayerControl player = GameControl.GetInstance.Player;
		Vector3 targetPos = player.transform.position;	// 移動するプレイヤーの現在地
		Vector3 startPos;
		targetPos.y = player.HitGroundY;
		GameObject emitter = emitterMouth;	// 発射口

		// 発射口の位置
		startPos = new Vector3(emitter.transform.position.x, emitter.transform.position.y, emitter.transform.position.z);

		// 弾発射
		prefabFile = "Prefabs/Enemy/" + (ballType ? "S29_CannonBallBoss" : "S30_BombBallBoss");
		// A true ballType loads the cannon-ball prefab, and false loads the bomb-ball prefab.
		cannonLastBallObject = Instantiate(Resources.Load(prefabFile), startPos, transform.rotation) as GameObject;
		cannonLastBallObject.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		// 発射口からターゲットまで、0.7秒で届くような早さを設定
		cannonLastBallObject.rigidbody.velocity = MathBase.GetVelocityToTarget(
					new Vector3(cannonStartPos, targetPos.y + 2.0f, targetPos.z), startPos, 0.7f);

		// Only the cannon-ball prefab is expected to carry this component, so for bomb balls ball
		// is null and the whole block is skipped.
		S29_CannonBallBoss ball = cannonLastBallObject.GetComponent<S29_CannonBallBoss>();
		attackBombCount ++;
		// キャノン弾のコンポーネントを参照しつつ(ボム弾á無いバージョンもあるため)
		if (ball) {
			// 標的はheadのところに飛んでいく
			ball.Target = emitterHead;
			// 最後の1発には特殊効果を使いたい
			isLastCannon = Hp < 20;
			ball.isLastBossMode = isLastCannon && characterId == CharacterBase.CHARACTER_ID.P06_BOSSLAST2;
			attackBombCount = 2;
			ball.returnEventHandler += cannonBallReturn;
		}

		// cannonBallObject keeps the last cannon ball, or any ball in a one-shot volley.
		// cannonLastBallObject is always overwritten with the newest shot. CheckEnemyWake waits on
		// both.
		if (ball || cannonShootCount == 1) {
			cannonBallObject = cannonLastBallObject;
		}
		// 攻撃を止める
		SleepAI = true;

		// 影を消す
		MainMenu.SetShadowOff(cannonLastBallObject);

		// マズル生成
		GameObject mazzleEmitter = Instantiate(muzzleCannonObject, emitter.transform.position, emitter.transform.rotation) as GameObject;
		mazzleEmitter.transform.parent = emitter.transform;
		// 影を消す
		MainMenu.SetShadowOff(mazzleEmitter);
	}

	/// <summary>
	/// アドベンチャータイプ。弾を打ち、消えるまで待つ
	/// </summary>
	protected override void CheckEnemyWake()
	{
		// Nothing is done while the AI is awake or the intro is still running.
		if (!SleepAI || isIntroNotYet) {
			return;
		}

		// 弾を喰らった時の場合は待つ
		if (cannonBallObject) {
			// 弾が消えたら、攻撃解禁
			S_BulletBase ball = cannonBallObject.GetComponent<S_BulletBase>();
			// A destroyed GameObject tests false in Unity, so a removed ball skips this wait, and
			// so does a ball flagged isDestroy.
			if (ball && !ball.isDestroy) {
				return;
			}
		}
		// 弾を喰らった時の場合は待つ
		if (cannonLastBallObject) {
			// 弾が消えたら、攻撃解禁
			S_BulletBase ball = cannonLastBallObject.GetComponent<S_BulletBase>();
			if (ball && !ball.isDestroy) {
				return;
			}
		}

		// Reached only when neither tracked ball is still live, which lets the boss choose its
		// next attack.
		SleepAI = false;
	}

	/// <summary>
	/// 重歩兵を蹴ったらダメージを受けるエフェクトを出す
	/// </summary>
	protected void setHeadDamageEffect(bool isBigStop = false)
	{
		// prefabエフェクト生成
		string prefabFile = "Prefabs/Effects/F_A_Last_Hit_Head";
		GameObject emitter = emitterMouth;	// 発射口
		GameObject bullet;
		bullet = Instantiate(Resources.Load(prefabFile), emitter.transform.position, emitter.transform.rotation) as GameObject;
		bullet.transform.parent = emitter.transform;
		// 影を消す
		MainMenu.SetShadowOff(bullet);

		// Death or an explicit big stop gives a 40-frame freeze. Any other hit uses the large
		// shake-and-stop effect.
		if (isDead() || isBigStop) {
			GameSystem.gameControlEffectManager.FrameStopStop(40.0f);
		} else {
			GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.ShakeFrameStopLarge);
		}
	}

	/// <summary>
	/// キャノンのパラメータを設定する
	/// </summary>
	private void setCannonParameter()
	{
		PlayerControl player = GameControl.GetInstance.Player;
		cannonShootCounter = cannonShootCount;
		cannonWidth = 10.0f;
		// Integer division centres the volley on the player. With cannonShootCount 3 and width 10,
		// 3/2 = 1, so the start is player.x - 10; adding the width after each shot gives columns
		// at -10, 0 and +10.
		cannonStartPos = player.transform.position.x - cannonWidth * (cannonShootCount / 2);
		// Chooses which countdown value marks the cannon ball in the volley. enemyShoot compares
		// it with cannonShootCounter after decrementing.
		cannonBallNumber = getRandomInt(cannonShootCount);
	}

	/// <summary>
	/// 目からレーザー
	/// </summary>
	private void shootEyeBeam()
	{
		Vector3 targetPos = GameControl.GetInstance.Player.transform.position;	// 移動するプレイヤーの現在地
		targetPos.y = GameControl.GetInstance.Player.HitGroundY;
		
		// エフェクト生成
		GameObject bullet;
		// The beam is spawned at the player's ground position, not at the eyes. setEyePosition
		// below links it back to the eye emitters.
		bullet = Instantiate(eyeLaserObject, targetPos, transform.rotation) as GameObject;
		// Storing the beam here makes CheckEnemyWake also wait for it before clearing SleepAI.
		cannonLastBallObject = bullet;	// 壊す時に統一して削除させてほしい
		bullet.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		// 影を消す
		MainMenu.SetShadowOff(bullet);

		S31_EyeBeam beam = bullet.GetComponent<S31_EyeBeam>();
		beam.BulletLife = 1.0f;
		// 目の動きをできる
		beam.setEyePosition(emitterEyes[0], emitterEyes[1], characterId == CharacterBase.CHARACTER_ID.P05_BOSSLAST1);
		// 攻撃を止める
		SleepAI = true;

		SoundControl.PlaySE("LastBoss_Beam", this, float.MaxValue);
	}
	#endregion

	#region 弾攻撃
	/// <summary>
	/// 攻撃
	/// </summary>
	private void enemyShoot()
	{
		// 発射形態ごとに分岐
		switch ((BOSS_LAST_ORDER)currentCommand.order) {
		case BOSS_LAST_ORDER.ATK_MISSILE:
			// ミサイル発射
			shootMissile();
			break;
		// キャノンの場合
		case BOSS_LAST_ORDER.ATK_CANNON_BALL:
			// The counter is decremented before the comparison. With 3 shots it reads 2, then 1,
			// then 0.
			cannonShootCounter--;
			// 爆弾タイプか否か
			bool ballType = (cannonShootCount == 1 ? (getRandomInt(attackBombCount) != 0) : (cannonShootCounter == cannonBallNumber));
			shootCannon(ballType);
			// Moves the aim one column to the right for the next shot in the volley.
			cannonStartPos += cannonWidth;
			break;
		case BOSS_LAST_ORDER.ATK_EYE_BEAM:
			shootEyeBeam();
			break;
		}
	}

	/// <summary>
	/// プレイヤーの位置へ移動する
	/// </summary>
	protected void moveToPlayer(float speed = 0.1f)
	{
		// ラスト2は移動しない
		if (characterId == CharacterBase.CHARACTER_ID.P06_BOSSLAST2) {
			return;
		}

		PlayerControl player = GameControl.GetInstance.Player;
		Vector3 ePos = transform.position;
		Vector3 pPos = player.transform.position;
		float calc = pPos.x - transform.position.x;
		// Moves a fraction of the X gap each frame. A gap of 20 at speed 0.1 with TimeDeltaFrame 1
		// moves the boss 2 units, so it eases in as the gap shrinks.
		ePos.x += calc * speed * AnimeBase.TimeDeltaFrame;
		transform.position = ePos;
	}
		
	/// <summary>
	/// 口からの通常攻撃アクション
	/// </summary>
	/// <param name="count">発射回数</param>
	/// <param name="shootFrame">攻撃までのフレーム数</param>
	protected void ActionMouthShootAttack(int count, float shootFrame = 10.0f)
	{
		switch(actionStep) {
		case ACTION_STEP.INIT:
			ClearPadBuffer();
			mouthShootFrame = shootFrame;
			mouthShootCount = count;
			// キャノンの場合
			setCannonParameter();
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			moveToPlayer(DEFAULT_MOVE_SPEED);
			if (CheckJustFrameOrGreater(frame, mouthShootFrame)) {
				enemyShoot();
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if (isAnimeEnd()) {
				// After each shot's animation ends, it replays the command animation and returns
				// to WAIT until all count shots are fired. It then forces IDLE and parks the step
				// at JUMP_KNOCKBACK_INIT, which no case here handles.
				if (--mouthShootCount > 0) {
					SetAnimeByTable(currentCommand.Table);
					actionStep = ACTION_STEP.WAIT;
				} else {
					// アニメテーブルを顔色伺いにする
					SetForceCommand(Command.ORDER.IDLE, false);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
			}
			break;
		}
	}
	#endregion

	/// <summary>
	/// Eyeからの攻撃アクション
	/// </summary>
	/// <param name="count">発射回数</param>
	/// <param name="motionFrame">モーション移行までのフレーム数</param>
	/// <param name="shootFrame">攻撃までのフレーム数</param>
	protected void ActionEyeShootAttack(int count, float motionFrame, float shootFrame = 10.0f)
	{
		switch(actionStep) {
		case ACTION_STEP.INIT:
			ClearPadBuffer();
			// The laser animation starts 60 - shootFrame frames after the first beam, so a
			// shootFrame of 5 gives a wait of 55.
			eyeShootWaitFrame		= 60.0f - shootFrame;
			eyeShootMotionTime		= motionFrame;
			eyeShootMotionTimer		= eyeShootMotionTime;
			eyeShootCount			= count;
			eyeShootEffectCount		= count;
			// The first beam fires at once in INIT. The timer block at the end adds the remaining
			// count - 1 beams.
			enemyShoot();
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			moveToPlayer(DEFAULT_MOVE_SPEED);
			if (CheckJustFrameOrGreater(frame, eyeShootWaitFrame)) {
				SetAnimeByTable((Command.TABLE)(byte)BOSS_LAST_TABLE.LASER_START);
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if (isAnimeEnd()) {
				if (--eyeShootCount > 0) {
					SetAnimeByTable(currentCommand.Table);
					actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				} else {
					// アニメテーブルを顔色伺いにする
					SetForceCommand(Command.ORDER.IDLE, false);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
			}
			break;
		}

		// 目が2回攻撃し終わるまで追跡する
		eyeShootMotionTimer -= AnimeBase.TimeDeltaFrame;
		if (eyeShootMotionTimer <= 0.0f) {
			if (--eyeShootEffectCount > 0) {
				enemyShoot();
				eyeShootMotionTimer = eyeShootMotionTime;
			}
		}
	}

	/// <summary>
	/// キャラクターのアクション処理
	/// </summary>
	/// <param name="com"></param>
	protected override void CharacteristicAction(Command.ORDER com)
	{
		// The base handling runs first for every order, then the last-boss orders are dispatched
		// by casting com to BOSS_LAST_ORDER.
		base.CharacteristicAction(com);
		switch((BOSS_LAST_ORDER)com) {
		case BOSS_LAST_ORDER.ATK_MISSILE:
			ActionMouthShootAttack(1, 35.0f);
			break;
		case BOSS_LAST_ORDER.ATK_CANNON_BALL:
			ActionMouthShootAttack(cannonShootCount);
			break;
		case BOSS_LAST_ORDER.ATK_EYE_BEAM:
			// P05 fires its eye beam through the mouth-shot step machine at 30 frames. Other
			// characters use the eye-shot machine with a 30-frame interval and a shootFrame of 5.
			if (characterId == CharacterBase.CHARACTER_ID.P05_BOSSLAST1) {
				ActionMouthShootAttack(eyeBeamCount, 30.0f);
			} else {
				ActionEyeShootAttack(eyeBeamCount, 30.0f, 5.0f);
			}
			break;
		}
	}
}
