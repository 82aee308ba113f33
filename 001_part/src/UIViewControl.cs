using UnityEngine;

/// <summary>
/// HUD of a stage (Prefabs/GUI/FieldUI), made by GameControl.
/// It holds the 2D layer the gauges live in (UI2D), the layer item effects fly in (Effect2D), the
/// peanut gauge, the continue counter, the phantom point counter and the hostage icons.
/// </summary>
public class UIViewControl : GfMonoBehaviour
{
	#region const
	private const float hostageIconFadeTime = 0.5f;
	private const float hostageIconDispTime = 3.0f;
	#endregion

	#region member variable
	private Camera camera2D;
	private Animator hudAnimator;
	private PeanutGaugeController peanutGauge;
	private ContinueCountController continueCounter;
	private TextMesh phantomPointText;
	private TextMesh phantomPointMaxText;
	private Transform lifeGauge;
	private Transform waterGauge;
	private HostageIcon[] hostageIcons;
	private float startWait;
	private bool isStartRequest;
	/// <summary>Time left of the hostage icons' fade-in and display; 0 while they are out.</summary>
	private float hostageIconTimer;
	#endregion

	#region properties
	public GameObject UI2D { get; private set; }
	public GameObject Effect2D { get; private set; }
	/// <summary>True once the hostage icons have faded in, until they fade out again.</summary>
	public bool IsInHostageIcon
	{
		get { return 0f < hostageIconTimer && hostageIconTimer <= hostageIconDispTime; }
	}
	#endregion

	#region Awake, Update
	void Awake()
	{
		camera2D = transform.FindChild( "Camera2D" ).GetComponent<Camera>();
		UI2D = transform.FindChild( "UI2D" ).gameObject;
		Effect2D = transform.FindChild( "Effect2D" ).gameObject;
		hudAnimator = UI2D.GetComponent<Animator>();
		peanutGauge = GetComponentInChildren<PeanutGaugeController>();
		continueCounter = GetComponentInChildren<ContinueCountController>();
		phantomPointText = transform.FindChild( "UI2D/PhantomPoint/phantom_point" ).GetComponent<TextMesh>();
		phantomPointMaxText = transform.FindChild( "UI2D/PhantomPoint/phantom_point_max" ).GetComponent<TextMesh>();
		lifeGauge = transform.FindChild( "UI2D/LifeGauge" );
		waterGauge = transform.FindChild( "UI2D/WaterGauge" );

		hostageIcons = GetComponentsInChildren<HostageIcon>();
		for( int i = 0; i < hostageIcons.Length; i++ )
		{
			hostageIcons[ i ].hostageIndex = i;
			hostageIcons[ i ].uiViewControl = this;
		}
	}

	void Update()
	{
		if( isStartRequest )
		{
			startWait -= Time.deltaTime;
			if( startWait <= 0f )
			{
				isStartRequest = false;
				hudAnimator.Play( "in" );
			}
		}

		if( 0f < hostageIconTimer )
		{
			hostageIconTimer -= Time.deltaTime;
			if( hostageIconTimer <= 0f )
			{
				foreach( HostageIcon icon in hostageIcons ) { icon.SetOutHostageIcon(); }
			}
		}
	}
	#endregion

	#region HUD
	/// <summary>
	/// Brings the HUD in after delay seconds, with one hostage icon per hostage of the stage.
	/// </summary>
	public void StartHud( float delay )
	{
		int hostageNum = GameSystem.globalData.stageData[ GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ].hostageNum;
		for( int i = 0; i < hostageIcons.Length; i++ )
		{
			hostageIcons[ i ].gameObject.SetActive( i < hostageNum );
		}
		startWait = delay;
		isStartRequest = true;
	}

	/// <summary>
	/// Puts the shown hostage icons at the stage's hostage steps, with the icon bar out.
	/// </summary>
	public void ResetHud()
	{
		hostageIconTimer = 0f;
		foreach( HostageIcon icon in hostageIcons )
		{
			if( icon.gameObject.activeSelf ) { icon.Reset(); }
		}
	}

	/// <summary>
	/// Fades the hostage icons in and keeps them for a while; a request while they are in keeps
	/// them a full display time again.
	/// </summary>
	public void HostageIconChangeRequest()
	{
		if( hostageIconTimer <= 0f )
		{
			foreach( HostageIcon icon in hostageIcons ) { icon.SetInHostageIcon(); }
			hostageIconTimer = hostageIconFadeTime + hostageIconDispTime;
		}
		else if( IsInHostageIcon )
		{
			hostageIconTimer = hostageIconDispTime;
		}
	}

	/// <summary>
	/// Screen pixels to a point seen by the 2D camera: the screen's corners are the corners of its
	/// orthographic view.
	/// </summary>
	public Vector3 ScreenTo2DCamWorldPoint( Vector3 screenPos )
	{
		float height = camera2D.orthographicSize * 2f;
		float width = height * camera2D.pixelWidth / camera2D.pixelHeight;
		Vector3 pos = camera2D.transform.position;
		pos.x += ( screenPos.x / camera2D.pixelWidth - 0.5f ) * width;
		pos.y += ( screenPos.y / camera2D.pixelHeight - 0.5f ) * height;
		pos.z = 0f;
		return pos;
	}
	#endregion

	#region counters
	public void SetPeanutCount( int count )			{ peanutGauge.SetPeanutCount( count ); }
	public void AddPeanutCount( int count )			{ peanutGauge.AddPeanutCount( count ); }
	public int GetPeanutCount()						{ return peanutGauge.GetPeanutCount(); }
	public void DispPeanutGauge()					{ peanutGauge.DispPeanutGauge(); }

	/// <summary>A peanut butter jar is one more continue.</summary>
	public void AddPeanutButterCount( int count )	{ continueCounter.AddContinueCountRequest( count ); }
	public void DispPeanutButterGauge()				{ continueCounter.DispGauge(); }
	public void SetContinueCount( int count )		{ continueCounter.SetContinueCount( count ); }

	public void SetPhantomPointCounter( int point )		{ phantomPointText.text = point.ToString(); }
	public void SetMaxPhantomPointCounter( int point )	{ phantomPointMaxText.text = point.ToString(); }
	#endregion

	#region gauge positions (GrabItemEfefct targets)
	public Vector3 GetLifeGaugePos()		{ return lifeGauge.position; }
	public Vector3 GetWaterGaugePos()		{ return waterGauge.position; }
	public Vector3 GetPeanutsCounterPos()	{ return peanutGauge.GetGrabItemTargetPos(); }
	public Vector3 GetPeanutButterPos()		{ return continueCounter.transform.position; }
	#endregion
}
