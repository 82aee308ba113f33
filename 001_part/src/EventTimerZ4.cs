/*
 * Adds a sniper sequence to the event timer. While the countdown runs, a scope effect drifts
 * toward the player's on-screen position. When the countdown ends the scope locks on, a bullet
 * effect is spawned, and after shootTime the player takes death damage. The steps run in the order
 * LockOnWait, LockOn, Shoot, ShootWait, and the object is destroyed once the game is cleared.
 */
using UnityEngine;

/// <summary>
/// イベントタイマー
/// </summary>
public class EventTimerZ4 : EventTimer
{
	/// <summary>
	/// ScreenTo2DCamWorldPoint maps the screen onto a range of this width and height, centered on
	/// zero.
	/// </summary>
	public const float 	ScreenWidth = 53.3333f;
	public const float 	ScreenHeight = 30.0f;

	private enum Seq
	{
		LockOnWait,
		LockOn,
		Shoot,
		ShootWait,
	}
	private Seq seq;

	private Camera 		subCamera;

	private GameObject	scope;
	private Object 		scopeRes;
	private Object 		lockonRes;
	private Object		bulletRes;
	private Object		blackRes;

	/// <summary>
	/// Seconds spent in the lock-on step, and seconds between the shot and the death damage.
	/// </summary>
	private float		lockOnTime = 1f;
	private float		shootTime = 1f;

	// -----------------------
	// コンポーネント初期化
	// -----------------------
	private void Start()
	{
		base.Start();
		subCamera = transform.FindChild("SubCamera").GetComponent<Camera>();
		
		scopeRes = Resources.Load("Prefabs/Effects/F_B_Target_Scope");
		lockonRes = Resources.Load("Prefabs/Effects/F_B_Target_Lockon");
		bulletRes = Resources.Load("Prefabs/Effects/F_B_Target_Bullet");
		blackRes = Resources.Load("Prefabs/Effects/F_B_Target_Black");
		
		scope = Instantiate( scopeRes, transform.position, transform.rotation ) as GameObject;
		scope.transform.parent = transform;
	}

	// -----------------------
	// 更新
	// -----------------------
	private void Update()
	{
		// Destroy takes effect at the end of the frame, so the rest of this Update still runs.
		if( GameControl.GetInstance.isGameClear == true ) {	Destroy( gameObject ); } // ゲームクリアしたら即消す
		base.Update();
		
		switch( seq )
		{
		case Seq.LockOnWait: // 飛ばすもとの照準カメラを動かす
			LockOnWait();
			break;
		case Seq.LockOn: // 照準カメラでロックオン演出
			lockOnTime -= Time.deltaTime;
			if( lockOnTime < 0f ){ seq = Seq.Shoot; }
			break;
		case Seq.Shoot: // 射撃音と弾エフェクト
			Debug.Log( bulletRes + "/" + scope );
			Instantiate( bulletRes, scope.transform.position, scope.transform.rotation );
			seq = Seq.ShootWait;
			break;
		case Seq.ShootWait: // 弾が着弾したらプレイヤー死亡
			shootTime -= Time.deltaTime;
			if( shootTime < 0f )
			{
				GameControl.GetInstance.Player.SetDamage( gameObject, CharacterBase.DAMAGE.DEATH, GameControl.GetInstance.Player.transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false );
			}
			break;
		default:
			break;
		}
	}

	void LockOnWait()
	{
		Vector3 playerPos = GameControl.GetInstance.Player.transform.position;
		playerPos.y += 2f; // 腰だとスコープの表示位置の計算を変更しないといけないから、胴体にあわせる
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint( playerPos ); // プレイヤーの画面表示位置
		
		Vector3 p = new Vector3(ScreenHeight, 20f, 0f);
		// t falls from 1 to 0 as time falls from 600 to 0, so the offset p shrinks and the scope
		// closes in on the player. For example, time 300 adds (15, 10, 0).
		float t = time / 600f;
		t = Mathf.Clamp01( t );
		Vector3 point = ScreenTo2DCamWorldPoint( screenPos ) + p * t;
		// The sine and cosine terms add a wobble of up to one unit sideways and up to two units
		// downward.
		point.x += Mathf.Sin( time / 50 );
		point.y += Mathf.Cos( 2f * time / 50 ) - 1f;
		scope.transform.localPosition = point;
		
		// The base Update runs first and clamps time at zero, so this check is met once the
		// countdown ends.
		if( Mathf.Approximately( time, 0f ) )
		{
			seq = Seq.LockOn;
			Instantiate( blackRes, scope.transform.position, transform.rotation );
			Instantiate( lockonRes, scope.transform.position, transform.rotation );
		}
	}

	protected override void SetParent()
	{
		base.SetParent();
	}

	// スクリーン座標->手前2DカメラのworldPoint座標に変換
	public Vector3 ScreenTo2DCamWorldPoint( Vector3 screenPos )
	{
		if( subCamera )
		{
			// Pixel coordinates are normalized by the main camera's size and spread over the
			// centered range. For example, the screen center maps to (0,0,0). Without a sub camera
			// the result is zero.
			float x = screenPos.x / Camera.main.pixelWidth;
			float y = screenPos.y / Camera.main.pixelHeight;

			// 画面の左下から右上にかけて座標を持って来る
			Vector3 result = new Vector3( -ScreenWidth / 2.0f + ScreenWidth * x, -ScreenHeight / 2.0f + ScreenHeight * y, 0f );
		
			return result;
		}
		
		return Vector3.zero;
	}
}
