using UnityEngine;

// パーティクルの再生クラス
public class ParticlePlay : GfMonoBehaviour {
	// 演出終了時にオブジェクト削除
	[SerializeField] bool useDurationDestroy = false;

	ParticleSystem ps;

	// Use this for initialization
	void Start () {
		if(0 < gameObject.transform.childCount) {
			// エフェクトのparticleを取得
			ps = gameObject.transform.GetChild(0).particleSystem;

			// 演出終了時にオブジェクト削除
			if(useDurationDestroy) {
				Destroy(gameObject, ps.duration);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// 使われていなかったら消す
		if(ps && !ps.IsAlive() && !useDurationDestroy) {
			Destroy(gameObject);
		}
	}

	// パーティクルがレンダリングされなくなったら
	void OnBecameInvisible() {
		Debug.Log("OnBecameInvisible");
	}
}
