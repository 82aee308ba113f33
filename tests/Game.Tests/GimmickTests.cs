using UnityEngine;
using Xunit;

/// <summary>Checkpoints, the continue gauge, springs, seed gimmicks, gas pipes, breakable groups, movers and sound effects, a gimmick's own among them, on the stand-in's animators and audio.</summary>
public class GimmickTests
{
	/// <summary>An inactive object with an Animator given the controller data (field, value pairs, as a prefab gives them) and the AnimatorScript that drives it.</summary>
	static GameObject Animated( string name, params object[] controller )
	{
		GameObject obj = new GameObject( name );
		// Kept inactive so the caller can add all its components before any of them wake on
		// SetActive(true).
		obj.SetActive( false );
		Animator animator = obj.AddComponent<Animator>();
		// The arguments are read two at a time as field then value, so the array must hold an even
		// count. For example ("entryState", "idleA", "transitions", [...]) sets entryState first
		// and then transitions.
		for( int i = 0; i < controller.Length; i += 2 ) { StageTests.Set( animator, ( string )controller[ i ], controller[ i + 1 ] ); }
		obj.AddComponent<AnimatorScript>();
		return obj;
	}

	[Fact]
	public void CheckpointTouchedByThePlayerPlaysBothLayersAndEnds()
	{
		EventCheckPoint point = null;
		PlayerControl player = CharacterTests.Stage( () =>
		{
			// Listing two layers makes "Flag" layer index 1, which the final assertion reads for
			// its "Flag.hit" state.
			GameObject obj = Animated( "EventCheckPoint", "layers", new[] { "Base", "Flag" } );
			obj.AddComponent<BoxCollider>().isTrigger = true;
			point = obj.AddComponent<EventCheckPoint>();
			obj.SetActive( true );
		} );
		Host.SendMessage( point.gameObject, "OnTriggerEnter", player.CurrentCollider );
		Host.Run( 2 );
		Assert.True( point.isEnd );
		Assert.True( GameSystem.gameData.IsPassedCheckPoint( point.Id ) );
		Assert.True( point.GetComponent<Animator>().GetCurrentAnimatorStateInfo( 1 ).IsName( "Flag.hit" ) );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void ThreeHundredPeanutsBecomeAContinue()
	{
		// The counter starts one short of 300, so a single AddPeanut reaches the threshold. The
		// 180 frames let the conversion finish, leaving one more continue and a peanut count of 0.
		CharacterTests.Stage( () => GameSystem.saveData.peanutCounter = 299 );
		GameControl gc = GameControl.GetInstance;
		int continues = GameSystem.saveData.continueCount;
		gc.AddPeanut();
		Host.Run( 180 );
		Assert.Equal( continues + 1, GameSystem.saveData.continueCount );
		Assert.Equal( 0, gc.GetPeanutCount() );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void WateredSeedFlowerGivesItsPeanut()
	{
		SeedFlower flower = null;
		CharacterTests.Stage( () =>
		{
			// A transition is written as from>to:trigger, so calling HitWater moves the flower
			// from idleA to expand.
			GameObject obj = Animated( "SeedFlower", "entryState", "idleA", "transitions", new[] { "idleA>expand:HitWater" } );
			flower = obj.AddComponent<SeedFlower>();
			obj.SetActive( true );
		} );
		GameControl gc = GameControl.GetInstance;
		int peanuts = gc.GetPeanutCount();
		flower.HitWater( gc.Player.gameObject );
		Host.Run( 120 );
		Assert.Equal( peanuts + 1, gc.GetPeanutCount() );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void GasPipeJetsFromItsSwitchForItsLengthThenTakesTheNextPress()
	{
		Host.Reset();
		// "loop>Idle:jetTime<0" goes back to Idle once jetTime falls below zero. The test checks
		// the damage area is still on at frame 95 and off by frame 105.
		GameObject obj = Animated( "GasPipe", "entryState", "Idle", "transitions", new[] { "Idle>loop:start", "loop>Idle:jetTime<0" } );
		GameObject area = CharacterTests.Child( obj, "damageArea" );
		StageTests.Set( obj.AddComponent<GasPipe>(), "damageArea", area );
		ButtonBase button = new GameObject( "button" ).AddComponent<ButtonBase>();
		StageTests.Set( button, "triggerObject", new[] { obj } );
		obj.SetActive( true );
		// One frame lets the pipe and the button start before the first press.
		Host.Step();
		button.TriggerEnter( ButtonType.NORMAL );
		Host.Run( 95 );
		Assert.True( area.activeSelf );
		Host.Run( 10 );
		Assert.False( area.activeSelf );
		Assert.True( obj.GetComponent<Animator>().GetCurrentAnimatorStateInfo( 0 ).IsName( "Idle" ) );
		button.TriggerEnter( ButtonType.NORMAL );
		Host.Run( 2 );
		Assert.True( area.activeSelf );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void BumperStartsWithItsModelsFromItsChildren()
	{
		GameObject normal = null;
		CharacterTests.Stage( () =>
		{
			GameObject bumper = new GameObject( "Bumper" );
			bumper.AddComponent<BoxCollider>();
			bumper.AddComponent<Bumper>();
			normal = CharacterTests.Child( bumper, "normal" );
			// The child starts inactive, so the assertion can only pass if the Bumper's own start
			// switched it on.
			normal.SetActive( false );
		} );
		Assert.True( normal.activeSelf );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void LongGrassEnteredByThePlayerRustles()
	{
		LongGrass grass = null;
		PlayerControl player = CharacterTests.Stage( () =>
		{
			GameObject obj = Animated( "LongGrass" );
			obj.AddComponent<BoxCollider>().isTrigger = true;
			grass = obj.AddComponent<LongGrass>();
			obj.SetActive( true );
		} );
		Host.SendMessage( grass.gameObject, "OnTriggerEnter", player.CurrentCollider );
		Host.Step();
		Assert.Equal( "Rustle", grass.AudioSource.audioSource.clip.name );
		Assert.True( grass.AudioSource.audioSource.isPlaying );
		Assert.Empty( Host.Errors );
	}

	/// <summary>A breakable crate (with its broken model) in a group object of its own.</summary>
	static ReactionObjectBase Crate( string group )
	{
		// Each crate gets a parent of its own, so the two harness group fields point at distinct
		// groups.
		GameObject crate = CharacterTests.Child( new GameObject( group ), "Crate" );
		CharacterTests.Child( crate, "break00" );
		return crate.AddComponent<ReactionObjectBase>();
	}

	[Fact]
	public void HarnessBreaksTheOtherGroupsOnceOneGroupIsBroken()
	{
		ReactionObjectBase first = null, second = null;
		CharacterTests.Stage( () =>
		{
			first = Crate( "Group0" );
			second = Crate( "Group1" );
			ObjectHarness harness = new GameObject( "ObjectHarness" ).AddComponent<ObjectHarness>();
			StageTests.Set( harness, "breakObjectGroup0", first.transform.parent.gameObject );
			StageTests.Set( harness, "breakObjectGroup1", second.transform.parent.gameObject );
		} );
		// FORCE breaks the first crate directly. Within five frames the harness has broken the
		// other group as well.
		first.TriggerEnter( ButtonType.FORCE );
		Host.Run( 5 );
		Assert.True( second.transform.FindChild( "break00" ).gameObject.activeSelf );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void MoverPlaysEachClipOfItsListByItsPlace()
	{
		Host.Reset();
		GameObject obj = new GameObject( "Mover" );
		AnimationClip loop = new AnimationClip();
		loop.wrapMode = WrapMode.Loop;
		MoveAnimeController mover = obj.AddComponent<MoveAnimeController>();
		// The null first entry is a placeholder. The looping clip is second in the list and is
		// checked under the name "1".
		StageTests.Set( mover, "clipList", new System.Collections.Generic.List<AnimationClip> { null, loop } );
		StageTests.Set( mover, "platformGameObject", CharacterTests.Child( obj, "Platform" ) );
		Host.Run( 180 );
		// The second entry is the looping clip: it still plays after the placeholder second.
		Assert.True( obj.GetComponent<Animation>().IsPlaying( "1" ) );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void SoundEffectPlaysAtTheSeVolume()
	{
		Host.Reset();
		SoundControl.Create();
		// The volume is set before PlaySE, so the new source should carry exactly 0.25.
		SoundControl.GetInstance.VolumeSE = 0.25f;
		SoundControl.PlaySE( "Push_Button", Vector3.zero );
		AudioSource source = Object.FindObjectOfType<AudioSource>();
		Assert.Equal( "Push_Button", source.clip.name );
		Assert.True( source.isPlaying );
		Assert.Equal( 0.25f, source.volume );
		Assert.Empty( Host.Errors );
	}
}
