/*
 * Holds behaviour shared by the trooper enemies. It sets up speed, the helmet release object and
 * the attack joints. It adds an optional unaware idle that waits until the player is in range, or
 * for the seed trooper until hit by water, before playing a found reaction. It also handles stun
 * effects with a spinning star and an escape mode that runs its own movement instead of the normal
 * AI. Subclasses call InitializeSkulltroopBase, and optionally InitializeTrooperIdle, from their
 * own setup; the FOUND and ESCAPE orders added here are handled in CharacteristicAction.
 */
using UnityEngine;

// Trooper
public class T_TrooperBase : EnemyBase {
	const float MOVE_SPEED = 0.0375f;
	const float ESCAPE_SPEED = 0.24615385f;
	public		bool	isEscapeTroopet;
	GameObject	stunStar;
	float		stunStarRotY;
	public		Vector2	StunStarOffset = new Vector2(0, 3.0f);
	protected	float		StunStarYrotSpeed = 2.0f;
	protected	TROOPER_TABLE idleTypeTable;
	/// <summary>
	/// This stays false while an idle-type trooper has not noticed the player, so ActionIdle keeps
	/// redirecting it into FOUND.
	/// </summary>
	protected	bool		isFoundTrumbo = true;
	protected	bool		isNotFoundFrameOffset = true;
	bool		isEscapeStart;

	// AI table
	public	enum	TROOPER_ORDER : byte {
		FOUND = 22,
		ESCAPE,
		MAX,
	}
	// idle table
	public	enum	TROOPER_TABLE : byte {
		/// <summary>
		/// The table starts at COMMON_MAX, so ESCAPE shares that value, and the COMMON_MAX case in
		/// SetAnimeParameter is the escape clip.
		/// </summary>
		ESCAPE = (byte)Command.TABLE.COMMON_MAX,
		FOUND,
		NOT_FOUND,
		MAX
	}

	protected void InitializeSkulltroopBase(CHARACTER_ID id, float move_speed = MOVE_SPEED, string helmet_name = "helmet_model", string attack_joint_name = "Attack_01") {
		InitializeCharacterBase (id);
		// isEscapeTroopet must be set before this runs, because it chooses between ESCAPE_SPEED
		// and the given speed.
		InitializeEnemy (!isEscapeTroopet ? move_speed : ESCAPE_SPEED);
		
		// Stun Wave
		buttStompWaveAction = ENEMY_DAMAGE_ACTION_TYPE.STUN;
		
		Transform[] trfarray = GetChildrenTransform();
		foreach (Transform trf in trfarray) {
			// Release Bomb Object
			if(trf.name == helmet_name) {
				CreateReleaseObject(trf.gameObject);
			}
			// Attack Joint(Gun or Bomb)
			else if(trf.name == attack_joint_name) {
				attackJoint[0] = attackJoint[1] = attackJoint[2] = trf.gameObject;
			}
		}
		enemySeNameTable[2] = "Enemy_Cry01";
	}

	// idle
	protected	void	InitializeTrooperIdle(int idleType, bool isSeed = false) {
		if(idleType != 0) {
			// An idleType of 1 selects NOT_FOUND, and each higher value steps one entry further
			// along the table.
			idleTypeTable = (TROOPER_TABLE)((int)TROOPER_TABLE.NOT_FOUND + (int)idleType - 1);
			isFoundTrumbo = false;
			isSeedTrooper = isSeed;
		}

		if(!isSeed) {
			// skulltlooper idle4
			enemySeNameTable[4] = "Trooper_Fun";
			enemySeNameTable[0] = "Trooper_Attack";
		}
	}

	// Set Animation Parameters
	protected override void SetAnimeParameter(Command.TABLE tbl) {
		base.SetAnimeParameter (tbl);
		switch(tbl) {
		case Command.TABLE.ATTACK_EX_START:
			// These run after the base call, so the hit windows here override it: frames 16 to 21
			// for ATTACK_EX_START and 0 to 100 for JUMP_ATTACK_LOOP.
			collisionBeginFrame = 16;
			collisionEndFrame = 21;
			break;
		case Command.TABLE.JUMP_ATTACK_LOOP:
			collisionBeginFrame = 0;
			collisionEndFrame = 100;
			break;
		case Command.TABLE.STUN_START:
			isFoundTrumbo = true;

			// Stun effect
			if (!isHitWater && !isEndlessStunEnemy) {
				GameObject stunObject = Instantiate(Resources.Load("Prefabs/Effects/F_A_Enemy_Stan"), transform.position, transform.rotation) as GameObject;
				stunObject.transform.parent = transform;
				MainMenu.SetShadowOff(stunObject);
			}
			isHitWater = false;
			break;
		case Command.TABLE.STUN_LOOP:
			// The !stunStar check stops a re-entry into STUN_LOOP from spawning a second star.
			if (!isFlyingEnemy && !stunStar) {				// do not start on air
				stunStar = Instantiate(Resources.Load("Prefabs/Effects/F_A_Enemy_Stan_Star"), getHeadMarkPosition(), transform.rotation) as GameObject;
				stunStar.transform.parent = transform;
				MainMenu.SetShadowOff(stunStar);
			}
			break;
		case Command.TABLE.STUN_END:
			Destroy(stunStar);
			break;
		case Command.TABLE.DOWN_BEGIN:
			Destroy(stunStar);

			// Eeeee!
			PlayerControl pl = GameControl.GetInstance.Player;
			if(pl.AttackType == CharacterBase.ATTACK_TYPE.HEADBUTT) {
				isEeeeTrooper = true;
			}
			break;
		case Command.TABLE.DEAD:
			if(collider) {
				collider.isTrigger = true;
				rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
			}
			break;
		case Command.TABLE.COMMON_MAX:		// escape
			SoundControl.PlaySE("Trooper_Escape", this, float.MaxValue);
			break;
		}
	}

	protected override void CommonAction(Command.ORDER com) {
		switch(com) {
		case Command.ORDER.STUN:
			if(stunStar) {
				stunStar.transform.rotation = Quaternion.Euler(0, stunStarRotY, 0);
				stunStarRotY += StunStarYrotSpeed;
			}
			break;
		case Command.ORDER.RUN:
			if(isEscapeTroopet) {
				// Escape
				SetForceCommandTable((Command.ORDER)TROOPER_ORDER.ESCAPE, (Command.TABLE)TROOPER_TABLE.ESCAPE, Command.FLAG.DUMMY, false);
			}
			break;
		}
		base.CommonAction (com);
	}

	// Idle Action
	protected override void ActionIdle() {
		if(!isFoundTrumbo) {
			SetForceCommandTable((Command.ORDER)TROOPER_ORDER.FOUND, (Command.TABLE)idleTypeTable, Command.FLAG.DUMMY, false);
		}
		else {
			base.ActionIdle();
		}
	}

	protected void setMoveEffect(string name, float frame1 = 10f, float frame2 = 50f) {
		// Spawns a directional effect twice per cycle of frame2 + 1 frames. With the defaults the
		// cycle is 51, and effects appear at frames 10 and 50. A zero lever counts as right.
		float fr = frame % (frame2 + 1.0f);
		if(CheckJustFrame(fr, frame1) || CheckJustFrame(fr, frame2)) {
			string obj_name = name + (leverX < 0 ? "_L" : "_R");
			Vector3 pos = transform.position;
			GameObject go = Instantiate(Resources.Load("Prefabs/Effects/" + obj_name), pos, Quaternion.identity) as GameObject;
			go.transform.parent = transform;
			MainMenu.SetShadowOff(go);
		}
	}

	// Artificial Intellegence of Enemy : stop AI for while
	protected override void UpdateAI(PlayerControl player) {
		// Jump on the water
		if(currentCommand.order != (Command.ORDER)TROOPER_ORDER.FOUND || characterId == CHARACTER_ID.T17_SEEDTROOPER) {
			// A wet, grounded trooper outside an attack interval jitters its Z rotation within ±10
			// degrees, stands still and skips the AI. Troopers in FOUND are exempt, except the
			// seed trooper.
			if (!isIntervalAttack && !isFlyingEnemy && 0 < wetLevelNow) {
				transform.localRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, Random.Range(-10f, 10f));
				LeverX = 0;
				return;
			}
		}

		if(!isEscapeTroopet) {
			base.UpdateAI(player);
		}
		else {
			// distance
			float pos_x = player.transform.position.x;
			float distance_x  = transform.position.x - pos_x;
			float distance_y  = transform.position.y - player.transform.position.y;
			// The square root of a square is just the absolute X gap, so vertical distance is
			// ignored here.
			float distance = Mathf.Sqrt( ((distance_x) * (distance_x)) );
			
			// move direction
			leverX	  = 0;
			bool move_direction = transform.position.x < pos_x;
			// Once triggered, isEscapeStart keeps the trooper fleeing even after the player leaves
			// SearchRange.
			bool isSearchRange = SearchRange > distance || isEscapeStart;
			if(isSearchRange) {
				// No move is made when the player is more than 5 away vertically yet within 2
				// horizontally.
				if(!(5.0f < Mathf.Abs(distance_y) && distance < 2.0f)) {
					ApproachOpponent(move_direction, 1.0f);
					isEscapeStart = true;
					// Probes 3 units ahead along the lever. If that point is outside the move
					// limit, the trooper stops and, unless it is already stunned, enters an
					// endless stun.
					pos_x = transform.position.x + leverX * 3;
					if (!checkMoveLimit(pos_x)) {
						leverX  = 0;
						if(!CheckStatusFlag(STATUS_FLAG.STUN)) {
							isEndlessStunEnemy = true;
							SetForceCommandTable(Command.ORDER.STUN, Command.TABLE.STUN_START, Command.FLAG.DUMMY, false);
						}
					}
				}
			}
		}
	}

	private	Vector3 getHeadMarkPosition() {
		float offset_x = isOppositeBodyDirection() ? -StunStarOffset.x : StunStarOffset.x;
		Vector3 ret = new Vector3(transform.position.x + offset_x, transform.position.y + StunStarOffset.y, transform.position.z);
		return ret;
	}

	// Character Behavior
	protected override void CharacteristicAction(Command.ORDER com) {
		switch((TROOPER_ORDER)com) {
		case TROOPER_ORDER.FOUND:
			if(isFoundTrumbo) {
				if(isAnimeEnd()) {
					SetForceCommand(Command.ORDER.IDLE, false);
					isHitWater = isSeedTrooper = false;
				}
			}
			else if(isNotFoundFrameOffset) {
				// Only on the first unaware frame: the idle clip starts at a random frame, then
				// the flag is cleared.
				SetAnimeFrame(animeState.length * 60f * Random.value);
				isNotFoundFrameOffset = false;
			}
			else {
				// Seed troopers notice the player only through a water hit. Others notice when
				// checkEnemyOutOfRange reports the player in range.
				bool c = isSeedTrooper ? isHitWater : !checkEnemyOutOfRange(null, 0);
				if(c) {
					SetAnimeByTable((Command.TABLE)TROOPER_TABLE.FOUND);
					ResetTurnWait();
					isFoundTrumbo		= true;
					collider.isTrigger	= false;

					// Found! object
					GameObject found = Instantiate(Resources.Load("Prefabs/Effects/F_A_Enemy_Find"), getHeadMarkPosition(), transform.rotation) as GameObject;
					found.transform.parent = transform;
					MainMenu.SetShadowOff(found);
				}
				else if(isAnimeEnd()) {
					SetAnimeByTable((Command.TABLE)idleTypeTable);
				}
			}

			// Water seed recovery
			if (characterId == CHARACTER_ID.T17_SEEDTROOPER) {
				// The seed trooper's wetness is zeroed on every frame it stays in FOUND.
				wetLevel	= 0;
				wetLevelNow = 0;
			}

			break;
		case TROOPER_ORDER.ESCAPE:
			// Escape lasts while the AI holds a lever direction. A zero lever ends it into idle.
			if(LeverX != 0) {
				ActionRun();
				setMoveEffect("F_A_Enemy_Dash");
			}
			else {
				SetForceCommand(Command.ORDER.IDLE, false);
			}
			break;
		}
	}
}
