/*
 * Base behaviour that caches its own Transform and Rigidbody lookups behind properties hiding the
 * inherited ones, and holds two optional sound sources that are created through SoundControl only
 * when asked for. It also collects every descendant Transform depth-first. Subclasses call
 * AddAudioSource or AddAudioSourceLoop before relying on the matching property; until then that
 * property returns whatever was serialized, possibly null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GfMonoBehaviour : MonoBehaviour {
	private	Transform	trans;
	public new	Transform	transform	/* transformキャッシュ版 */
				{
					get {
						// The lookup runs again whenever the cached reference is null or
						// destroyed, so assigning null through the setter forces a fresh
						// GetComponent on the next read.
						if (!trans) {
								trans	= base.GetComponent<Transform>();
						}
						return trans;
					}
					set { trans = value; }
				}
				
	private	Rigidbody	rig;
	public new	Rigidbody	rigidbody	/* rigidbodyキャッシュ版 */
				{
					get {
						if (!rig) {
								rig = base.GetComponent<Rigidbody>();
						}
						return rig;
					}
					set { rig = value; }
				}
				
	[SerializeField] protected	AudioSourcePro audioSource;			/** 効果音用AudioSource */
	[SerializeField] protected	AudioSourcePro	audioSourceLoop;	/** ループ時のみ使用 効果音用AudioSource */

	public AudioSourcePro AudioSource
	{
		get {return audioSource;}
	}
	public AudioSourcePro AudioSourceLoop
	{
		get {return audioSourceLoop;}
	}

	/*
		AudioSource AddComponentを呼び出して再設定する。必要な構成時のみ呼び出し（効果音が欲しい時）します。
	 */
	protected void	AddAudioSource()
	{
		// A source is created only when none was serialized or added earlier, so repeated calls
		// add at most one.
		if ( ! audioSource ) {
			audioSource = SoundControl.AddAudioSource(gameObject);
		}
	}
	public void	SetAudioSouceDistance(float min_dist, float max_dist)
	{
		// Nothing happens until a source exists, and the loop source's distances are never touched
		// here.
		if ( audioSource ) {
				audioSource.minDistance	= min_dist;
				audioSource.maxDistance	= max_dist;
		}
	}
	protected void	AddAudioSourceLoop()
	{
		if ( ! audioSourceLoop ) {
			audioSourceLoop = SoundControl.AddAudioSource(gameObject);
		}
	}

	/**
	 *（再帰処理用サブ ルーチン）
	 */
	private void GetChildTransform( ref List<UnityEngine.Transform> lst, Transform tra)
	{
		int childNum = tra.childCount;
		
		// Each child is added before its own children, giving pre-order: a root with children B
		// (holding B1) and C yields B, B1, C, and the root itself is not included.
		for ( int i=0; i<childNum; i++) {
			Transform    cld = tra.GetChild(i);
			if ( cld ) {
				lst.Add(cld);
				if (0<cld.childCount) {
						GetChildTransform (ref lst, cld);
				}
			}
		}
	}
	
	/** すべての子/孫 Transformを取得 */
	protected Transform[]  GetChildrenTransform()
	{
		List<Transform>	lst= new List<Transform>();
		// Starts from the cached transform property, not the inherited one.
		GetChildTransform(ref lst, transform);
		return lst.ToArray();
	}
}
