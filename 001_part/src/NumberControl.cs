/*
 * Shows an integer as a row of digit objects, one per figure, instantiated from the number00
 * prefab under a generated group object in Start. Set splits the value into digits from the most
 * significant, tells each Number component whether a leading zero is hidden, and with left
 * alignment shifts the group so hidden digits leave no gap. Calling Set before Start only stores
 * the value, which Start then displays.
 */
using UnityEngine;

public class NumberControl : GfMonoBehaviour {
	public enum ALIGNING_TYPE
	{
		ALIGNING_LEFT		= 0,
	};

	// 数値
	int nowNumber;
	// 桁数
	[SerializeField] int _figureNum;
	public int figureNum { get { return _figureNum; } set { _figureNum = value; } }
	// アラインメントタイプ
	[SerializeField] ALIGNING_TYPE aligningType;

	// 中心からの配置（falseは左上から）
	[SerializeField] bool _centerLingHeight = true;
	public bool centerLingHeight
	{
		get {
			return _centerLingHeight;
		}
		set {
			_centerLingHeight = value;
		}
	}
	// 先頭の0の表示を切る
	[SerializeField] bool _noDispZero = true;
	public bool noDispZero
	{
		get {
			return _noDispZero;
		}
		set {
			_noDispZero = value;
			// Redisplays the current value at once so the new setting takes effect.
			Set(nowNumber);
		}
	}

	// 数字１つの幅
	float numberWidth;
	// フォントに入っている文字サイズが実際と合わないためにかける係数
	float fontWidthScale = 0.6f;

	// numberオブジェクト配列
	GameObject[] numberObj;
	// numberオブジェクトのグループ親
	protected GameObject numberGroupo;

	// Use this for initialization
	protected void Start () {
		numberGroupo = new GameObject();
		numberGroupo.transform.parent = transform;

		// 桁数は１以上
		figureNum = Mathf.Max(figureNum, 1);

		numberObj = new GameObject[figureNum];

		// numberを生成
		for(int i=0; i<figureNum; ++i) {
			numberObj[i] = Instantiate(MainMenu.GetPrefab(MainMenu.PREFAB.number00)) as GameObject;
			numberObj[i].transform.parent = numberGroupo.transform;
		}

		// 座標計算
		UpdateNumberPos();

		Set(nowNumber);
	}
	
	// Update is called once per frame
	protected void Update ()
	{
	}

	// 数値を設定
	public void Set(int num) {
		nowNumber = num;
		if(!numberGroupo) {
			return;
		}

		// A negative int cast to ulong becomes a very large value. The modulo then keeps only the
		// last figureNum digits, so 12345 in 3 figures shows 345.
		ulong num2 = (ulong)num;

		// 10^(FigureNum-1)
		ulong decinal = 1;
		for(int i=0; i<figureNum-1; ++i) {
			decinal *= 10;
		}
		num2 %= decinal*10;
		// 桁数を減らしていき、割って余りを新しい数値にする
		bool isFirst = false;
		int dispFigureNum = 0;
		for(int i=0; i<figureNum; ++i) {
			ulong decVal = num2/decinal;

			Number numRes = numberObj[i].GetComponent<Number>();
			if(numRes) {
				// 0は先頭以外表示しない
				if(num2 >= decinal || isFirst || (i == figureNum-1)) {
					numRes.noDispZero = false;
					isFirst = true;
				}
				else {
					numRes.noDispZero = noDispZero;
				}

				// 数値を表示
				numRes.Set((int)decVal);
			}
			// Example with figureNum 3 and value 45: decinal starts at 100 and the digits come out
			// as 0, 4, 5. The first digit is hidden when noDispZero is set, and dispFigureNum ends
			// at 2.
			num2 -= decVal*decinal;
			decinal /= 10;

			if((i == figureNum-1) || (decVal > 0) || (numRes.noDispZero == false && decVal == 0)) {
				// 桁数カウント
				dispFigureNum++;
			}
		}

		// 桁数の計算と、0を表示しないときの移動
		// 以下の処理は、文字列の中心(小数点位置の中心など)を指定するときは実行しないこと
		if(aligningType == ALIGNING_TYPE.ALIGNING_LEFT) {
			// 表示する桁数に合わせて移動
			numberGroupo.transform.localPosition = new Vector3(width(dispFigureNum)-width(figureNum), 0, 0);
		}
	}
	// 数値に対しての幅
	private float width(int distFigureNum) {
		// numberWidth is set in UpdateNumberPos from the digit sprites. For 45 in 3 figures, the
		// shift is width(2)-width(3), which moves the group left by one digit.
		return numberWidth*distFigureNum;
	}
	
	// NumberのGameObjectポジションを合わせる
	private void UpdateNumberPos() {
		for(int i=0; i<figureNum; i++) {
			// Each digit prefab is expected to have a child named "0" whose SpriteRenderer sets
			// the size.
			Transform childTransform = numberObj[i].transform.FindChild("0");

			// オブジェクトのサイズから、座標を決定
			SpriteRenderer sprite = childTransform.gameObject.GetComponent<SpriteRenderer>();
			if(sprite) {
				Bounds bounds = sprite.bounds;
				// xサイズを調整
				bounds.size = new Vector3(
					bounds.size.x*fontWidthScale,
					bounds.size.y,
					bounds.size.z
				);

				// それぞれの桁の座標を決定
				Vector3 pos = new Vector3(bounds.size.x/2+bounds.size.x*i, 0, 0);

				// 中心からの配置
				if(centerLingHeight) {
					// Lowers the digit by half its height so the row is centred vertically on the
					// group.
					pos.y = -bounds.size.y/2;
				}

				// 数値の幅を保持
				numberWidth = bounds.size.x;

				// numberのポジションを決定
				numberObj[i].transform.localPosition = pos;
			}
		}
	}
}
