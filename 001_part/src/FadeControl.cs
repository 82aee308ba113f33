/*
 * Singleton that covers the screen with a black or white quad whose alpha it animates. It also
 * plays wipe animations held by FadeObject children. The instance is looked up in the scene, or
 * built from Resources the first time GetInstance is read, and then kept across scene loads.
 * fadeIn and fadeOut set a direction and a starting alphaTime, and UpdateFade moves alphaTime each
 * frame by deltaTime times fadeSpeed. Every fade or wipe call first runs fadeOff, which hides the
 * quad and clears any wipe, so only one effect is active at a time.
 */
using UnityEngine;

public class FadeControl : GfMonoBehaviour 
{
	public enum COLOR_TYPE : byte
	{
		BLACK = 0,
		WHITE,
		MAX
	}

	public enum WIPE_TYPE : byte
	{
		PEANUT = 0
		,SKULL
		,MAX
	}
	
	private enum FADE_TYPE : byte
	{
		DUMMY,
		COMPLETED,
		IN,
		OUT
	}
	
	private static FadeControl thisFadeControl;
	#region Singleton
	public static FadeControl GetInstance {
		get { 
			if( !thisFadeControl )
				thisFadeControl = FindObjectOfType( typeof( FadeControl ) ) as FadeControl;
			if( !thisFadeControl ) Setup();
			return thisFadeControl;
		}
	}
	#endregion
	private static void Setup () {
		GameObject go = Instantiate( Resources.Load( "Prefabs/GUI/Fade" ) ) as GameObject;
		thisFadeControl = go.GetComponent<FadeControl>();
		
		thisFadeControl.textures[0] = Instantiate( Resources.Load( "Graphics/GUI/tex/black" ) ) as Texture;
		thisFadeControl.textures[1] = Instantiate( Resources.Load( "Graphics/GUI/tex/white" ) ) as Texture;
		
		thisFadeControl.wipes[0] = ( Instantiate( Resources.Load( "Prefabs/GUI/Wipe/Wipe00" ) ) as GameObject ).GetComponent<FadeObject>();
		thisFadeControl.wipes[1] = ( Instantiate( Resources.Load( "Prefabs/GUI/Wipe/Wipe01" ) ) as GameObject ).GetComponent<FadeObject>();
		
		thisFadeControl.mainRenderer = thisFadeControl.transform.FindChild( "Black" ).renderer;
		// Starts fully transparent, so nothing is covered until a fade runs.
		thisFadeControl.mainRenderer.material.color = Color.clear;
		
		for( int i=0; i < 2; i++ )
		{
			thisFadeControl.wipes[i].transform.parent = thisFadeControl.transform;
			// Idle wipes are parked far back on z.
			thisFadeControl.wipes[i].transform.position = new Vector3( 0, 0 , - 100000 );
		}
		DontDestroyOnLoad( go );
	}
	
	
	//////
	public Texture getTexture( COLOR_TYPE t ) { return textures[ (byte)t ]; }
	/// <summary>
	/// Array sizes come from the enums' MAX members, so (byte)COLOR_TYPE indexes line up: BLACK 0,
	/// WHITE 1.
	/// </summary>
	private Texture[] textures = new Texture[ (byte)COLOR_TYPE.MAX ];
	
	private FadeObject[] wipes = new FadeObject[ (byte)WIPE_TYPE.MAX ];
	/// <summary>
	/// At 0.6 per second, a full fade between alpha 1 and 0 takes about 1 / 0.6 ≈ 1.67 seconds.
	/// </summary>
	public float fadeSpeed = 0.6f;
	private float alphaTime = 0.0f;
	private FADE_TYPE fadeType;
	private COLOR_TYPE colorType;
	private WIPE_TYPE wipeType;
	
	
	//// main ////
	public bool fadeLock = false;
	private Renderer mainRenderer;
	
	
	public bool isfadeend() {
		// DUMMY and COMPLETED both count as idle. A current wipe must also report isEnd before the
		// fade counts as finished.
		if( fadeType <= FADE_TYPE.COMPLETED )
			if( currentWipe && currentWipe.isEnd ||  currentWipe == null )
				return true;
		return false;
	}
	
	//// wipe ////
	private FadeObject currentWipe;

	public void fadeIn( COLOR_TYPE col = COLOR_TYPE.BLACK ) {
		fadeOff();
		// A fade in runs from opaque (1) down to transparent; a fade out runs the other way from
		// 0.
		alphaTime = 1;
		fadeType = FADE_TYPE.IN;
		colorType = col;
		
		UpdateFade ();
	}
	
	public void fadeOut( COLOR_TYPE col = COLOR_TYPE.BLACK ) {
		fadeOff();
		alphaTime = 0;
		fadeType = FADE_TYPE.OUT;
		colorType = col;
		
		UpdateFade ();
	}
	
	public void wipeOut( WIPE_TYPE wipe = WIPE_TYPE.PEANUT ) {
		fadeOff();
		wipeType = wipe;
		currentWipe = wipes[(byte)wipeType];
		currentWipe.PlayOut();
	}
	
	private void wipeIn( WIPE_TYPE wipe = WIPE_TYPE.PEANUT ) {
		fadeOff();
		wipeType = wipe;
		currentWipe = wipes[(byte)wipeType];
		currentWipe.PlayIn();
	}
	
	public void wipeClear () {
		if( currentWipe ) {
			currentWipe.Clear();
			currentWipe = null;
		}
	}
	
	/// <summary> オープニングから戻って来た時などに、文字の汚れなくす </summary>
	private void fadeOff() {
		fadeType = FADE_TYPE.DUMMY;
		// Uses the previous colorType at alpha 0, which makes the quad invisible whatever color it
		// had.
		thisFadeControl.mainRenderer.material.color = GetColor( colorType, 0 );
		wipeClear();
	}
	
	/// <summary> オープニング終わったから、戻った時などに、画面をを隠す </summary>
	private void fadeOn( COLOR_TYPE col = COLOR_TYPE.BLACK ) {
		fadeOff();
		alphaTime = 1;
		fadeType = FADE_TYPE.OUT;
		colorType = col;
		// Shows the opaque color at once. With fadeType OUT and alphaTime 1, the next UpdateFade
		// reaches 1 immediately and switches to COMPLETED.
		thisFadeControl.mainRenderer.material.color = GetColor( colorType, 1 );
	}
	
	public static void FadeIn( COLOR_TYPE col = COLOR_TYPE.BLACK ) {
		if( GetInstance ) GetInstance.fadeIn( col );
	}
	
	public static void FadeOut( COLOR_TYPE col = COLOR_TYPE.BLACK ) {
		if( GetInstance ) GetInstance.fadeOut( col );
	}
	
	public static void WipeIn( WIPE_TYPE wipe = WIPE_TYPE.PEANUT ) {
		if( GetInstance ) GetInstance.wipeIn( wipe );
	}
	
	public static void WipeOut( WIPE_TYPE wipe = WIPE_TYPE.PEANUT ) {
		if( GetInstance ) GetInstance.wipeOut( wipe );
	}
	
	public static bool isFadeEnd() {
		if( GetInstance ) return GetInstance.isfadeend();
		else return true;
	}
	
	public static void FadeOff() {
		GetInstance.fadeOff();
	}
	
	public static void FadeOn() {
		GetInstance.fadeOn( COLOR_TYPE.BLACK );
	}

	public void Update() {
		UpdateFade ();
	}

	private void UpdateFade() {
		if( fadeType != FADE_TYPE.DUMMY )
		{
			// COMPLETED keeps redrawing the final color without moving alphaTime, and fadeLock
			// pauses progress while still redrawing.
			if( fadeType != FADE_TYPE.COMPLETED && !fadeLock )
			{
				float time = Time.deltaTime * fadeSpeed;
				if( fadeType == FADE_TYPE.IN )
				{
					alphaTime -= time;
					// A fade in ends in DUMMY, so after this frame's redraw the quad is no longer
					// touched. A fade out ends in COMPLETED and stays drawn at alpha 1.
					if( alphaTime <= 0.0f )
						fadeType = FADE_TYPE.DUMMY;
				}
				else
				{
					alphaTime += time;
					if( 1 <= alphaTime ) {
						alphaTime = 1;
						fadeType = FADE_TYPE.COMPLETED;
					}
				}
			}
			
			thisFadeControl.mainRenderer.material.color = GetColor( colorType, alphaTime );
		}
	}
	
	private static Color GetColor( COLOR_TYPE type, float alpha )
	{
		Color[] cols = { Color.black, Color.white	};	// 数はCOLOR_TYPE.MAXと対応
		
		Color c = Color.black;
		// Any type beyond the table falls back to black.
		if( cols.Length > (byte)type ) c = cols[ (byte)type ];
		c.a = alpha;
		return c;
	}
}
