using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 捕虜(仔ネコ).
/// Waits in the stage (or in a HostageCage) until the player picks it up; it then rides on one of
/// the player's hostage joints, follows the player's motions by its order, and is counted as saved
/// at the stage clear. Its step for the stage is kept in GameData.hostageSteps[HostageID].
/// </summary>
public class Hostage : GfMonoBehaviour
{
	#region enum
	/// <summary>
	/// What the hostage does while it rides on the player.
	/// </summary>
	public enum ORDER
	{
		IDLE_ON_TRUMBO,		// 乗って待機
		SQUAT,				// しゃがみ
		ROLL,				// 丸まり
		SAVED,				// 救出
		DEAD,				// 死亡
	}
	#endregion

	#region static member
	/// <summary>One hostage at a time may talk or give; PlayerControl frees the lock after a while.</summary>
	public static bool someoneIsGiving;
	/// <summary>Every hostage of the loaded stage, in the order they appeared.</summary>
	public static List<Hostage> hostageList = new List<Hostage>();
	#endregion

	#region member variable
	[SerializeField] private int hostageID = 0;	// GameData.hostageSteps のインデックス
	private PlayerControl player;
	private ORDER order = ORDER.IDLE_ON_TRUMBO;
	private Animation anime;
	private string nextAnime;
	#endregion

	#region properties
	public int HostageID { get { return hostageID; } }
	/// <summary>Set by the cage holding it, so a butt stomp reaches the cage first.</summary>
	public bool InCage { get; set; }
	/// <summary>True while it rides and plays along with the player's motions.</summary>
	public bool idling
	{
		get { return isAttached() && ( order == ORDER.IDLE_ON_TRUMBO || order == ORDER.SQUAT ); }
	}
	#endregion

	#region Awake, Update
	private void Awake()
	{
		hostageList.Add( this );
		anime = GetComponentInChildren<Animation>();
	}

	private void OnDestroy()
	{
		hostageList.Remove( this );
	}

	private void Update()
	{
		// The follow-up motion starts once the current one has ended.
		if( nextAnime != null && anime && !anime.isPlaying )
		{
			anime.Play( nextAnime );
			nextAnime = null;
		}
	}
	#endregion

	#region static method
	/// <summary>
	/// Clears the talk lock and marks every hostage of the stage alive in the given data.
	/// </summary>
	public static void ResetAll( GameData gameData )
	{
		someoneIsGiving = false;
		foreach( Hostage h in hostageList )
		{
			gameData.hostageSteps[ h.HostageID ] = GameData.HOSTAGE_STEP.ALIVE;
		}
	}
	#endregion

	#region method
	/// <summary>
	/// Gives a hostage freed from its cage a body of its own, so it drops out of the broken cage.
	/// </summary>
	public void CreateRigidbody()
	{
		if( !rigidbody )
		{
			rigidbody = gameObject.AddComponent<Rigidbody>();
		}
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		InCage = false;
	}

	/// <summary>
	/// Takes the player's hostage slot: the hostage is put on that joint, stops its own physics
	/// and is recorded as riding. On a restart it is put straight back to idling.
	/// </summary>
	public void GetOnTrumbo( PlayerControl pc, int slot, bool restart )
	{
		player = pc;
		pc.Hostages[ slot ] = this;
		InCage = false;

		if( rigidbody )
		{
			rigidbody.isKinematic = true;
		}
		collider.enabled = false;
		transform.parent = pc.HostageJoint[ slot ];
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		GameSystem.gameData.hostageSteps[ hostageID ] = GameData.HOSTAGE_STEP.RIDING;
		SetOrder( ORDER.IDLE_ON_TRUMBO );
		if( !restart )
		{
			// A new rider jumps on before idling.
			SetHostageAnime( "get" );
			SetHostageAnimeNext( "idle" );
		}
	}

	public bool isAttached()
	{
		return ( player != null );
	}

	public ORDER GetOrder()
	{
		return order;
	}

	/// <summary>
	/// Changes the order and plays its motion; SAVED and DEAD are also written to the stage's
	/// hostage steps.
	/// </summary>
	public void SetOrder( ORDER odr )
	{
		order = odr;
		switch( odr )
		{
		case ORDER.IDLE_ON_TRUMBO:
			SetHostageAnime( "idle" );
			break;
		case ORDER.SQUAT:
			SetHostageAnime( "duck" );
			break;
		case ORDER.ROLL:
			SetHostageAnime( "roll" );
			break;
		case ORDER.SAVED:
			GameSystem.gameData.hostageSteps[ hostageID ] = GameData.HOSTAGE_STEP.SAVED;
			SetHostageAnime( "clear" );
			break;
		case ORDER.DEAD:
			GameSystem.gameData.hostageSteps[ hostageID ] = GameData.HOSTAGE_STEP.DEAD;
			SetHostageAnime( "dead" );
			break;
		}
	}

	/// <summary>
	/// Ends the curled-up roll (on entering a cannon and the like) and goes back to idling.
	/// </summary>
	public void RollEnd()
	{
		if( order == ORDER.ROLL )
		{
			SetOrder( ORDER.IDLE_ON_TRUMBO );
		}
	}

	/// <summary>
	/// Plays a motion at once; any follow-up set before is dropped.
	/// </summary>
	public void SetHostageAnime( string name )
	{
		if( anime )
		{
			anime.CrossFade( name );
		}
		nextAnime = null;
	}

	/// <summary>
	/// The motion that follows when the current one ends; null plays nothing after it.
	/// </summary>
	public void SetHostageAnimeNext( string next )
	{
		nextAnime = next;
	}
	#endregion
}
