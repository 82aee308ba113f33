using UnityEngine;

/// <summary>
/// 消しゴムコリジョン　（Colliderを破壊）
/// </summary>
public class EraseCollider : GfMonoBehaviour
{
	/// <summary>
	/// Any physical contact removes this object, collider included.
	/// </summary>
	private void OnCollisionEnter( Collision other )
	{
		Destroy( gameObject );
	}
}
