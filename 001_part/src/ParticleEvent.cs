/*
 * Plays the particle systems on this object and all its descendants while the player is inside the
 * sensor area. A direct child named root is moved each frame, while the player is inside, to the
 * camera or the player position. Leaving the area turns emission off. With prewarm, the systems
 * are simulated for 5 seconds at Start so they already have particles when first shown.
 */
using UnityEngine;

// 指定エリアに入った時にパーティクルを再生する.
public class ParticleEvent : EventPlayerSensor
{
	/// <summary>
	/// Expects a direct child named root; transform.Find returns null otherwise and reading
	/// gameObject from it fails.
	/// </summary>
	private	GameObject	effectRootObject	= null;
	/// <summary>
	/// Captured once at Start, so the position later follows this instance.
	/// </summary>
	private PlayerControl player            = null;

    [SerializeField] private bool prewarm = false;
    [SerializeField] private bool isAttachCamera = false;
	private bool isIn = false;
	
	protected void	Start()
	{
		base.Start();
		
		// ルートオブジェクトを追従させるようにする.
		effectRootObject	= transform.Find( "root" ).gameObject;
        player              = GameControl.GetInstance.Player;

        // プレモデキャッシュ.
        if (prewarm) {
            // Emission is turned on only during the simulation, so particles are generated, then
            // turned off again so nothing new appears before the player enters.
            SetParticleEmitterEnable(transform, true);
            SetParticlePrewarm(transform, 5);
            SetParticleEmitterEnable(transform, false);
        } else {
			SetParticleEmitterEnable(transform, false);
		}
	}
	
	protected void	Update()
	{
		base.Update();
		
        if (isIn) {
            if (isAttachCamera) {
                // The camera case checks GameControl and its camera every frame; the player case
                // uses the reference stored at Start.
                if (GameControl.GetInstance && GameControl.GetInstance.camera) {
                   effectRootObject.transform.position = GameControl.GetInstance.camera.transform.position;
                }
            } else {
		        effectRootObject.transform.position			= player.transform.position;
            }
		}
	}
	
	// 指定エリアに入った時に実行される.
	protected override void	OnTriggerEnterPlayer(Collider other)
	{
		SetParticleEmitterEnable(transform, true);
		
		isIn				= true;
	}
	
	// プレイヤーが指定エリアから出た時に実行される.
	protected override void	OnTriggerExitPlayer(Collider other)
	{
		SetParticleEmitterEnable(transform, false);
		
		isIn				= false;
	}

	// パーティクルエミッターの使用を設定.
	private void SetParticleEmitterEnable(Transform parent, bool flag)
	{
		// Visits this object and then recurses into every descendant, so nested emitters are
		// switched together.
		var particleSystems  = parent.gameObject.GetComponents<ParticleSystem>();
		foreach (var particleSystem in particleSystems) {
			particleSystem.enableEmission = flag;
		}
		
		// 子のパーティクルエミッターを使用設定.
		foreach (Transform child in parent) {
			SetParticleEmitterEnable(child, flag);
		}
	}

    // パーティクルのプレモデキャッシュ.
    private void SetParticlePrewarm(Transform parent, float t)
    {
        var particleSystems = parent.gameObject.GetComponents<ParticleSystem>();
        foreach (var particleSystem in particleSystems) {
            // Simulate advances each system by t seconds (5 from Start) before Play, which resumes
            // it from that state.
            particleSystem.Simulate(t);
            particleSystem.Play();
        }

        // 子のパーティクルエミッターを使用設定.
        foreach (Transform child in parent) {
           SetParticlePrewarm(child, t);
        }

    }
}
