/// <summary>
/// コマンドテーブル
/// Animation clip names and damage values behind CharacterBase's commands. Rows are indexed by
/// CharacterBase.CHARACTER_ID. A common row holds Command.TABLE values 1 to COMMON_MAX - 1 at
/// value - 1; a characteristic row holds the character's own tables from COMMON_MAX on, at value -
/// COMMON_MAX. An empty name marks an animation the character lacks. Clip names follow the table
/// names.
/// </summary>
public static class CommandTable
{
	#region common
	static readonly string[] common = {
		"idle", "turn_start", "turn_end", "run", "skid", "skid_end",
		"jump_up_start", "jump_up_loop", "jump_top_loop", "jump_down_start", "jump_down_loop", "jump_end",
		"guard", "guarded", "damage", "down_begin", "down_loop", "down_land", "down_idle", "standup",
		"dead", "dead_loop", "squat_begin", "squat_loop", "squat_end",
		"jump_attack_start", "jump_attack_loop", "jump_attack_end",
		"attack_ex_start", "attack_ex_loop", "attack_ex_end", "attack_squat", "squat_move",
		"stun_start", "stun_loop", "stun_end", "slope_skid", "run_back", "squat_move_back", "roll",
		"run_stop", "attack_shift",
	};
	// Enemies have no loop at the top of a jump: EnemyBase.ActionJump goes from the rise to the fall.
	static readonly string[] enemyCommon = System.Array.ConvertAll( common, name => name == "jump_top_loop" ? "" : name );
	static readonly string[] shift = { "attack_shift" };
	#endregion common

	#region characteristic
	// PlayerControl.PLAYER_TABLE
	static readonly string[] player = {
		"hang_idle", "bored", "bored2", "grab", "hang_begin", "roll_air", "roll_land", "edge", "uppercut",
		"dash_ex_attack", "look_start", "look_loop", "look_end", "warcry", "squat_skid", "squat_skid_end",
		"drink_start", "drink", "drink_end", "attack_ex_stop", "enter_cannon", "wait_cannon", "damage_elec",
		"dead_pressed", "hang_turn", "long_jump_up_start", "long_jump_up_loop", "long_jump_down_start",
		"long_jump_down_loop", "long_jump_end", "push_object", "pinball", "stage_clear", "stage_start", "tired",
	};
	// EnemyBase.ENEMY_TABLE
	static readonly string[] enemy = { "grabbed_start", "grabbed_loop", "grabbed_release", "grabbed_thrown", "dodge" };
	// M_TankBase.TANK_TABLE
	static readonly string[] tank = { "dash_start", "dash_loop", "dash_end" };
	// M_MechaTrooperBase.MECH_TABLE, then DEAD_FALL_ANIME and DEAD_FALL_LOOP_ANIME
	static readonly string[] mecha = {
		"jump_up_start", "jump_up_loop", "jump_down_start", "jump_down_loop", "jump_land_start",
		"jump_land_loop", "jump_land_end", "dash_start", "dash_loop", "dash_end", "appear", "shoot",
		"dead_fall", "dead_fall_loop",
	};
	// T_TrooperBase.TROOPER_TABLE: ESCAPE, FOUND, then the idle types from NOT_FOUND on
	static readonly string[] trooper = { "escape", "found", "not_found" };
	static readonly string[] trooperT00 = { "escape", "found", "not_found", "yell", "lazy" };
	static readonly string[] trooperT13 = { "escape", "found", "not_found", "stomp", "skip", "hide", "search", "sit", "boring" };
	static readonly string[] trooperGrass = { "escape", "found", "grass" };
	// T07_GliderTrooper.GLIDERTROOPER_TABLE, T08_ShellTrooper.SHELLTROOPER_TABLE
	static readonly string[] glider = { "escape", "found", "not_found", "stun" };
	static readonly string[] shell = { "escape", "found", "not_found", "dash_start", "dash_loop", "dash_end" };
	// P_BossBase.BOSS_TABLE, then each boss's own table
	static readonly string[] bossZ1 = { "entry_wait", "appear", "bite", "fireball", "angry" };
	static readonly string[] bossZ2 = { "entry_wait", "appear", "gale", "round_start", "bomb", "round_end", "blade", "damage_end", "rebirth", "stay" };
	static readonly string[] bossZ3 = {
		"entry_wait", "appear", "bounce_start", "bounce_loop", "bounce_hit_start", "bounce_hit_loop",
		"bounce_hit_end", "bounce_down_start", "bounce_down_loop", "bounce_down_end", "bounce_stun_loop",
		"bounce_stun_end", "guard_l", "guard_r", "stomp_start", "stomp_loop", "stomp_end",
	};
	// P_BossLastBase.BOSS_LAST_TABLE, then P05_BossLast1.BOSS_LAST1_TABLE with the left-hand motions
	// from 55 and their right-hand copies from RIGHT_HAND_MOTION_START (66)
	static readonly string[] bossLast1 = {
		"entry_wait", "appear", "bomb_start", "laser_start", "missile_start", "dead_end",
		"headbutt_ready_start", "headbutt_ready_loop", "headbutt_start", "headbutt_loop", "headbutt_end", "headbutt_damage",
		"piston_ready_start_l", "piston_ready_loop_l", "piston_start_l", "piston_loop_l", "piston_end_l", "piston_up_l",
		"shot_start_l", "shot_loop_l", "shot_end_l", "damage_hand_l", "break_start_l",
		"piston_ready_start_r", "piston_ready_loop_r", "piston_start_r", "piston_loop_r", "piston_end_r", "piston_up_r",
		"shot_start_r", "shot_loop_r", "shot_end_r", "damage_hand_r", "break_start_r",
	};
	// P_BossLastBase.BOSS_LAST_TABLE, then Command.TABLE.BOSS_LAST_CAMERA_02 and the three after it
	static readonly string[] bossLast2 = {
		"entry_wait", "appear", "bomb_start", "laser_start", "missile_start", "dead_end",
		"camera_02", "camera_03", "camera_04", "camera_05",
	};
	#endregion characteristic

	/// <summary>
	/// 攻撃シフトのアニメ（キャラクタ毎）
	/// </summary>
	public static readonly string[][] shiftTable = {
		shift,
		shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift,
		shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift, shift,
		shift, shift, shift, shift, shift,
	};

	/// <summary>
	/// 共通コマンドのアニメ（キャラクタ毎）
	/// </summary>
	public static readonly string[][] commandToAnimeTable = {
		common,
		enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon,
		enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon,
		enemyCommon, enemyCommon, enemyCommon, enemyCommon, enemyCommon,
	};

	/// <summary>
	/// キャラクタ固有コマンドのアニメ（キャラクタ毎）
	/// </summary>
	public static readonly string[][] characteristicCommandToAnimeTable = {
		player,
		// M00_TANK ... M12_ROCKGUN
		tank, enemy, enemy, enemy, enemy, enemy, enemy, enemy, enemy, enemy, enemy,
		// M13_FIRETANK, M14_ELECTRICHELI, M19-M21 mecha troopers
		tank, enemy, mecha, mecha, mecha,
		// T00_TROOPER ... T19_JETLANCER
		trooperT00, trooper, trooper, trooper, trooper, trooper, trooper, glider, shell, trooper, trooper,
		trooperT13, trooper, trooperGrass, trooper, trooper,
		// P01_BOSSZ1 ... P06_BOSSLAST2
		bossZ1, bossZ2, bossZ3, bossLast1, bossLast2,
	};

	/// <summary>
	/// ダメージ量（CharacterBase.DAMAGE順）
	/// NONE takes nothing; S, M and L take 5, 10 and 20 of the player's 50; DEATH and LLL take the
	/// whole byte range, so they kill whatever the hp.
	/// </summary>
	public static readonly byte[] damageTable = { 0, 5, 10, 20, byte.MaxValue, byte.MaxValue };
}
