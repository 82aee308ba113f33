/*
 * Drives one leaderboard row. Awake caches the row's text meshes, medal sprites and animators from
 * fixed child paths. SetScore fills the row and lights at most one medal, and SetClear empties it
 * again. SetRoot parents the row under a list root and creates this row's highlight background on
 * its first call; the background plays only when isMyScore is set. SetIn and SetOut only queue a
 * request, and Update applies it once the delay has run out, so SetRoot must have run before that
 * because Update reads scoreBgAnimator.
 */
using UnityEngine;

public class LeaderboardScoreData : GfMonoBehaviour {

	enum Status {
		Hide,
		In,
		Out,
		None,
	};


	// index 0 : 順位
	// index 1 : ユーザー名
	// index 2 : 人質
	// index 3 : 怪盗の証
	// index 4 : クリアタイム
	// index 5 : スコア

	private const int	timeScoreMax = 9000;
	private const int	hostageBonus = 300;
	/// <summary>
	/// Also serves as the per-second time penalty in CalcScore, so one whole second costs as much
	/// as one phantom point earns.
	/// </summary>
	private const int	phantomPointBonus = 10;

	private GameObject	scoreBg;
	private Animator	scoreBgAnimator;
	private Animator	rootAnimator;
	private Animator	medalAnimator;
	private TextMesh	rank;
	private TextMesh	userName;
	private TextMesh	hostage;
	private TextMesh	phantomPoint;
	private TextMesh	time;
	private TextMesh	score;
	private SpriteRenderer[]	medal;

	/// <summary>
	/// Seconds left before the pending request may run. Update keeps subtracting frame time even
	/// when idle, so a later SetOut, which leaves this untouched, usually takes effect on the next
	/// frame.
	/// </summary>
	private float		requestWait;
	private Status		request = Status.None;
	/// <summary>
	/// Starts as Hide, the enum's zero value, so a first Hide request changes nothing while In or
	/// Out plays.
	/// </summary>
	private Status		status;


	public bool			isMyScore {
		get;
		set;
	}

	public bool	haveRequest {
		get {
			return request != Status.None;
		}
	}

	void Awake () {


		rootAnimator = transform.FindChild("root").GetComponent<Animator>();
		medalAnimator = transform.FindChild("root/Medal/MedalRoot").GetComponent<Animator>();

		rank = transform.FindChild("root/text00/text").GetComponent<TextMesh>();
		userName = transform.FindChild("root/text01/text").GetComponent<TextMesh>();
		hostage = transform.FindChild("root/text02/text").GetComponent<TextMesh>();
		phantomPoint = transform.FindChild("root/text03/text").GetComponent<TextMesh>();
		time = transform.FindChild("root/text04/text").GetComponent<TextMesh>();
		score = transform.FindChild("root/text05/text").GetComponent<TextMesh>();
		medal = new SpriteRenderer[3];
		medal[0] = transform.FindChild("root/Medal/MedalRoot/1st").GetComponent<SpriteRenderer>();
		medal[1] = transform.FindChild("root/Medal/MedalRoot/2nd").GetComponent<SpriteRenderer>();
		medal[2] = transform.FindChild("root/Medal/MedalRoot/3rd").GetComponent<SpriteRenderer>();

		for (int i = 0; i < medal.Length; i++) {
			medal[i].enabled = false;
		}

		SetClear();
	}

	public void	SetRoot (Transform root) {
		if (scoreBg == null) {

			Object obj = Resources.Load("Prefabs/GUI/LeaderBorad/ScoreMyBG");
			scoreBg = Instantiate(obj) as GameObject;
			scoreBgAnimator = scoreBg.transform.FindChild("root").GetComponent<Animator>();
		}

		transform.parent = root;
		scoreBg.transform.parent = transform.parent;
		scoreBg.transform.localPosition = Vector3.zero;
		scoreBg.SetActive(false);
	}

	public void	SetIn (float wait) {
		request = Status.In;
		requestWait = wait;
	}

	public void	SetOut () {
		request = Status.Out;
	}

	void Update () {
		requestWait -= Time.deltaTime;
		if (requestWait > 0f) return;

		if (request != Status.None) {

			// A request equal to the current state is dropped without replaying anything, but it
			// is still cleared below.
			if (request != status) {

				switch (request) {
				case Status.Hide:
					rootAnimator.Play("Wait");
					medalAnimator.Play("Wait");
					scoreBgAnimator.Play("Wait");
					break;
				case Status.In:
					rootAnimator.Play("In", 0, 0f);
					medalAnimator.Play("In", 0, 0f);
					if (isMyScore) {
						scoreBg.SetActive(true);
						scoreBgAnimator.Play("In", 0, 0f);
					}
					break;
				case Status.Out:
					rootAnimator.Play("Out");
					medalAnimator.Play("Out");
					if (!scoreBgAnimator.GetCurrentAnimatorStateInfo(0).IsName("Wait")) scoreBgAnimator.Play("Out");
					break;
				default:
					break;
				}
				status = request;
			}
			request = Status.None;
		}
	}

	public void	SetClear () {
		isMyScore = false;
		rank.text = string.Empty;
		userName.text = string.Empty;
		hostage.text = string.Empty;
		phantomPoint.text = string.Empty;
		time.text = string.Empty;
		score.text = string.Empty;

		for (int i = 0; i < medal.Length; i++) {
			medal[i].enabled = false;
		}

	}

	public void	SetScore (int score, int rank, string name, int hostage, int phantomPoint, double time, bool isMyScore) {
		this.rank.text = rank.ToString();
		userName.text = name;
		this.hostage.text = hostage.ToString();
		this.phantomPoint.text = phantomPoint.ToString();
		this.time.text = StageSelectController.GetTimeString(time);
		this.score.text = score.ToString();
		this.isMyScore = isMyScore;

		for (int i = 0; i < medal.Length; i++) {
			// Medal slots match ranks 1 to 3: rank 2 lights only medal[1], and any rank above 3 or
			// below 1 leaves all three off.
			medal[i].enabled = (i + 1) == rank;
		}
	}

	/// <summary>
	/// Example with time 83.0, 2 hostages and 5 phantom points: timeScore = 9000 - (83*10 + 0) =
	/// 8170, then adding 600 and 50 gives 8820. The time part reaches 0 from 900 seconds on and is
	/// clamped there.
	/// </summary>
	public static int	CalcScore (int hostage, int phantomPoint, double time) {		
		int		score = 0;


		int	timeScore;
		timeScore = (int)System.Math.Truncate(time);
		double rem = MathBase.ToRoundDown(time % 1d, 1);

		// Each whole second costs 10 points, and (int)(rem * 10) costs one more point per tenth
		// held in rem.
		timeScore = timeScoreMax - ((timeScore * phantomPointBonus) + (int)(rem * 10d));
		timeScore = Mathf.Max(timeScore, 0);

		
		int hostageScore = hostage * hostageBonus;
		int phantomScore = phantomPoint * phantomPointBonus;

		score = timeScore + hostageScore + phantomScore;
		return score;
	}
}
