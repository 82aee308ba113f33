/*
 * Spawns a copy of a prefab each time it is triggered, up to maxObjectNum live copies. Each copy
 * is parented under a newly instantiated Remover. The emitter subscribes to that remover's
 * removeHandler so the live count drops when the copy goes away, which frees room for another
 * spawn.
 */
using UnityEngine;

/// <summary>
/// エミッター
/// </summary>
public class Emitter : GfMonoBehaviour, ButtonInterface
{
	// Enabled Accesser
	public bool buttonDisable { get; set; }

	[SerializeField]
	private	Object	emitObject;
	
	/// <summary>
	/// Number of spawned copies not yet reported removed. EmitNewObject raises it and RemoveHandler
	/// lowers it.
	/// </summary>
	private int		chidlObjectNum;
	
	[SerializeField]
	private	int		maxObjectNum = 1;
	[SerializeField]
	private float	breakAutoDeleteTime = 5;

	private void Start()
	{
	}
	
	private void Update()
	{
	}

	public void ConnectCallBack(){}

	// ---------------------------
	// 新しくオブジェクトを生成する
	// ---------------------------
	private void EmitNewObject()
	{
		if( chidlObjectNum < maxObjectNum )
		{
			Object	resRemover = Resources.Load( "Prefabs/Field/Gimmick/GimmickController/Remover" );
			if( resRemover && emitObject )
			{
				// The count is raised before instantiating, and its new value also offsets the
				// remover's position. For example, with the emitter at (0,0), the second copy's
				// remover sits at (2,-2) while the gimmick itself is placed at the emitter.
				chidlObjectNum++;
	
				GameObject	newGimmick = Instantiate( emitObject ) as GameObject;
				GameObject	newRemover = Instantiate( resRemover ) as GameObject; // リムーバー
	
				newGimmick.name = emitObject.name;
				newRemover.name = resRemover.name + "("+ newGimmick.name +")";
	
				newGimmick.transform.parent = newRemover.transform;
				newRemover.transform.position = new Vector3( ( transform.position.x + chidlObjectNum ), transform.position.y - chidlObjectNum, 0.0f );
				newGimmick.transform.position = transform.position;
				
				Remover	remover = newRemover.GetComponent<Remover>();
				remover.removeHandler += RemoveHandler;
				
				ReactionObjectBase reactionObjectBase = newGimmick.GetComponent<ReactionObjectBase>();
				// Spawned reaction objects take this emitter's auto-delete time.
				if( reactionObjectBase ) {	reactionObjectBase.breakAutoDeleteTime = breakAutoDeleteTime; }
			}
		}
	}

	// -------------------------
	// 子オブジェクトが消滅した時
	// -------------------------
	public void RemoveHandler( Remover remover )
	{
		// Unsubscribing here means a remover lowers the count at most once.
		remover.removeHandler -= RemoveHandler;
		chidlObjectNum--;
	}

	// -------------
	// ボタン操作系
	// -------------
	public void TriggerEnter( ButtonType option )
	{
		EmitNewObject();
	}
	
	public void TriggerStay(){}
	public void TriggerExit(){}
}
