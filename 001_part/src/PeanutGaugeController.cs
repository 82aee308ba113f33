/*
 * Animates a peanut counter and fill gauge whose real total lives in save data. targetCount reads
 * and writes saveData.peanutCounter directly, while count is the shown value. Update steps count
 * toward the target only while the animator is in "in_idle" or "gauge_up", refreshing text and the
 * shader cutoff. Reaching 300 with the target at or above 300 halts the gauge and shows the
 * continue gauge. The animation callback relayed through PeanutGaugeControllerCallback then adds
 * one continue and takes 300 off the target. Once count equals target, a display timer runs down
 * and plays "out".
 */
using UnityEngine;

public class PeanutGaugeController : GfMonoBehaviour {
	private const float dispTimeMax = 1.5f;
	private const int countMax = 300;
	/// <summary>
	/// Seconds between single-step increases; drops and over-max fills instead step every frame.
	/// </summary>
	private const float defaultCountChangeTimerMax = 0.05f;
	
	private Animator animator;
	private ContinueCountController continueCountController;
	//目的のカウント
	public int targetCount {
		get { return saveData.peanutCounter; }
		set {
			saveData.peanutCounter = value;
		}
	}

	//変更中のカウント
	private int count = 0;
	public bool waitContinueCountUp {
		get;
		set;
	}

	private bool isDispCounter = false;
	private float dispTime;
	private float countChangeTimer;

	private TextMesh counterTextMesh;

	private PeanutGaugeControllerCallback peanutGaugeControllerCallback;

	private SaveData saveData;

	private Transform rootPos;

	private Material gaugeMaterial;

	void Awake() {
		saveData = GameSystem.saveData;
		rootPos = transform.FindChild("root");

		animator = transform.FindChild("root/peanut_gauge").GetComponent<Animator>();
		counterTextMesh = transform.FindChild("root/peanut_gauge/peanut_count").GetComponent<TextMesh>();
		continueCountController = FindObjectOfType<ContinueCountController>();

		peanutGaugeControllerCallback = transform.FindChild("root/peanut_gauge").GetComponent<PeanutGaugeControllerCallback>();
		peanutGaugeControllerCallback.countUpAction += this.ContinueCountCountUpAction;

		gaugeMaterial = transform.FindChild("root/peanut_gauge/root2/peanut_gauge_00").GetComponent<SpriteRenderer>().material;

		counterTextMesh.text = "0";
	}

	void Update() {
		if (this.count != this.targetCount) {
			var currentState = this.animator.GetCurrentAnimatorStateInfo(0);
			if (currentState.IsName("in_idle") || currentState.IsName("gauge_up")) {
				if (!this.waitContinueCountUp) {
					this.countChangeTimer -= Time.deltaTime;
					if (this.countChangeTimer < 0f) {
						this.countChangeTimer = PeanutGaugeController.defaultCountChangeTimerMax;

						// The step size depends on direction. A rise below 300 moves 1 every 0.05
						// s. A drop moves 7 and a target of 300 or more moves 10, both every
						// frame, because the timer is set to 0. For example, with count 290 and
						// target 305, one step of 10 gives 300 and triggers the halt below.
						var rev = 1;
						if (this.targetCount < this.count) { //減少 = 最大返しアイテム取得 or ステージクリア
							this.countChangeTimer = 0f;

							rev = 7;

						} else if (this.targetCount >= PeanutGaugeController.countMax) { // 満了 = 初回ピーナッツリザルト
							this.countChangeTimer = 0f;
							
							rev = 10;
						}

						// Snaps when within one step so count never overshoots; for example 296
						// toward 300 with step 10 lands on 300.
						if (Mathf.Abs(this.count - this.targetCount) <= rev) {
							this.count = this.targetCount;
						} else {
							this.count += this.count < this.targetCount ? rev : -rev;
						}

						// The shown count stays within 0..300 even when the target is above 300.
						this.count = Mathf.Clamp(this.count, 0, PeanutGaugeController.countMax);

						this.counterTextMesh.text = this.count.ToString();

						// Gauge fill fraction, for example 150 gives 0.5.
						this.SetGaugeCutOutY( this.count / (float)PeanutGaugeController.countMax );

						this.animator.Play("gauge_up", 0, 0f);

						//ゲージMaxで止める
						if (this.targetCount >= PeanutGaugeController.countMax && this.count >= PeanutGaugeController.countMax) {
							// While this flag is set, counting stops until
							// ContinueCountCountUpAction clears it.
							this.waitContinueCountUp = true;
							this.continueCountController.DispGauge(2f);
							this.animator.Play("gauge_max", 0, 0f);
						}
					}
				}
			}
		} else {
			// The hide timer only runs once counting has finished, so the gauge stays visible
			// during the count.
			this.DispEndUpdate();
		}
	}

	/// <summary>
	/// Acts only while halted at max. For example, target 305 becomes 5, and Update then counts
	/// down from 300 in steps of 7.
	/// </summary>
	private void ContinueCountCountUpAction() {
		if (this.waitContinueCountUp) {
			this.continueCountController.AddContinueCountRequest(1);
			this.targetCount -= PeanutGaugeController.countMax;
			this.waitContinueCountUp = false;
		}
	}

	private void DispEndUpdate() {
		dispTime -= Time.deltaTime;
		
		if (dispTime < 0f) {
			if (isDispCounter) {
				animator.Play("out");
				isDispCounter = false;
			}
			
			dispTime = 0f;
		}
	}

	public void SetPeanutCount(int setCount) {
		// Sets both values so nothing animates; this also writes the save data.
		this.count = this.targetCount = setCount;

		this.SetGaugeCutOutY( this.count / (float)PeanutGaugeController.countMax );

		this.counterTextMesh.text = this.count.ToString();
	}

	private void SetGaugeCutOutY(float p) {
		this.gaugeMaterial.SetFloat("_CutOutY", p);
	}

	public int GetPeanutCount() {
		return this.targetCount;
	}
	
	public void AddPeanutCount(int addCount) {
		// Zero or negative amounts are ignored, and the display timer is not extended.
		if (addCount > 0) {
			this.targetCount += addCount;
			
			//アイコンの表示クローズを遅らせる
			this.DispPeanutGauge(PeanutGaugeController.dispTimeMax);
		}
	}

	/// <summary>
	/// Every call restarts the hide timer, but "in" plays only when the gauge is hidden.
	/// </summary>
	public void DispPeanutGauge(float dt = PeanutGaugeController.dispTimeMax)
	{
		dispTime = dt;
		
		if (!isDispCounter) {
			animator.Play("in");
			isDispCounter = true;
		}
	}

	public Vector3 GetGrabItemTargetPos()
	{
		return this.rootPos.position;
	}
}
