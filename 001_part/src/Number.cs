/*
 * Shows one digit by activating the child named after it ("0" to "9"). Set ignores values of 10 or
 * more, and while noDispZero is true the zero child stays hidden even for 0. Awake shows only the
 * zero child until Set is first called.
 */
using UnityEngine;

public class Number : GfMonoBehaviour {


	private const int spritenum = 10;
	
	public bool noDispZero {
		get {
			return _noDispZero;
		}
		set {
			_noDispZero = value;
			Set(nowNumber);
		}
	}

	private bool	_noDispZero = true;

	private GameObject[] numberObj = new GameObject[spritenum];

	private int nowNumber = 0;

	void Awake () {

		for(int i=0;i<spritenum;i++) {
			numberObj[i] = null;

			Transform matTrans = transform.FindChild(i.ToString());
			if(matTrans) {
				numberObj[i] = matTrans.gameObject;
				numberObj[i].SetActive(i==0);
			}
		}
	}

	void Update () {
	}


	public	void Set(int num) {
 
		if (num < spritenum) {

			nowNumber = num;

			for(int i=0;i<spritenum;i++) {
				if(numberObj[i]) {
					if(i == 0 && noDispZero) {
						numberObj[i].SetActive(false);
					} else {
						numberObj[i].SetActive(i==num);
					}
				}
			}
		}
	}


}
