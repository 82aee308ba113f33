/*
 * Fades this object and its child renderers out once started. A button call or a break event from
 * one of the linked reaction objects starts the fade. On each frame after that, every renderer's
 * material alpha drops by speed scaled by AnimeBase.TimeDeltaFrame and stops at zero.
 */
using UnityEngine;

/// <summary>
/// アルファアニメーションのイベント
/// </summary>
public class EventAlphaAnime : GfMonoBehaviour, ButtonInterface
{
	[SerializeField]
	private	ReactionObjectBase[]	reactionObjectArray;

	private	bool					playAnime	= false;
	
	[SerializeField]
	private	float					speed		= 0.1f;
	
	
	public bool buttonDisable { get; set; }

	private void Start()
	{
		foreach( ReactionObjectBase reactionObject in reactionObjectArray )
		{
			if( reactionObject )
			{
				reactionObject.breakEventHandle += AnimeStartHandler;
			}
		}
	}
	
	private void Update()
	{
		if( playAnime )
		{
			Renderer	renderer = gameObject.renderer;
			UpdateRender( renderer );
			
			Renderer[]	renderers = gameObject.GetComponentsInChildren<Renderer>();
			if( renderers != null )
			{
				foreach( Renderer render in renderers )
				{
					UpdateRender( render );
				}
			}
		}
	}

	private void UpdateRender( Renderer render )
	{
		if( render )
		{
			// Reading material gives the renderer its own material instance, so the fade leaves
			// other objects that share the material unchanged.
			Color	col = render.material.GetColor( "_Color" );
			col.a -= speed * AnimeBase.TimeDeltaFrame;
			col.a =  Mathf.Max( col.a, 0.0f );
			render.material.SetColor( "_Color", col );
		}
	}

	public void ConnectCallBack(){}

	// -------------------
	// ブレイクチェック
	// -------------------
	private	void AnimeStartHandler( ReactionObjectBase reactionObject )
	{
		if( !playAnime )
		{
			// Only the reaction object that breaks first is unsubscribed. The others stay
			// subscribed but have no further effect once playAnime is set.
			reactionObject.breakEventHandle -= AnimeStartHandler;
			playAnime = true;
		}
	}

	// -------------------
	// ボタン操作
	// -------------------
	public void TriggerEnter( ButtonType option )
	{
		playAnime = true;
	}
	
	public void TriggerStay()
	{
		playAnime = true;
	}
	
	public void TriggerExit()
	{
		playAnime = true;
	}
}
