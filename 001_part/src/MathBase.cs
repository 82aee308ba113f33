/* ／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼
 * 【概　要】
 * 数学関連 補助集
 *
 * 【改訂履歴】
 * Ver.01.00  2012.01.31  作成
 */

using UnityEngine;

public static class MathBase {
	/// <summary>一周のラジアン</summary>
	public const float RADIAN360 = Mathf.PI * 2.0f;

	/**
	 * 値を符号付＆丸め
	 */
	public static byte RoundRadianStep(float val, byte step)
	{
			// One step is 2π/step, so this is half a step. Example with step 8 and val 0.5: half
			// is about 0.393, val becomes 0.893, and 0.893/0.785 truncates to 1, giving 1. For val
			// -0.5 the quotient truncates to -1, and masking with 7 gives 7.
			float	halfStepPi = Mathf.PI/step;
		
			// 反転
			val += (0 <= val) ? halfStepPi : -halfStepPi;
			
			// 丸め
			return (byte)(((int)(val/(halfStepPi*2.0f))) & (step-1));
	}
	
	/**
	 * 度数回転値を最適化
	 */
	public static float OptimizeRotationMinus180_180(float rot)
	{
		// Only one 360 correction is applied, so only inputs within -540..540 land in range: 200
		// becomes -160, but 600 becomes 240.
		if (180.0f < rot) {
			rot -= 360.0f;
		} else if (rot < -180.0f) {
			rot += 360.0f;
		}
		return	rot;
	}
	
	/**
	 * ラジアン回転値を最適化
	 */
	public static float OptimizeRadianMinusPI_PI(float rad)
	{
		// As with degrees, a single 2π correction covers inputs only within -3π..3π.
		if (Mathf.PI < rad) {
			rad -= Mathf.PI*2.0f;
		} else if (rad < -Mathf.PI) {
			rad += Mathf.PI*2.0f;
		}
		return	rad;
	}
	
	/**
	 * ラジアンに加算して最適化
	 * 　-PI~PI
	 */
	public static float	AddRadianMinusPI_PI(float rad, float add)
	{
			rad	+= add;
		
			return	OptimizeRadianMinusPI_PI(rad);
	}
	
	/**
	 * ラジアンに加算して最適化
	 * 　0~2PI
	 */
	public static float	AddRadian0_2PI(float rad, float add)
	{
			rad	+= add;
			
			// Exactly 2π is left unchanged, so the result lies in 0..2π inclusive for a sum within
			// -2π..4π.
			if (Mathf.PI*2.0f < rad) {
				return	rad -= Mathf.PI*2.0f;
			} else if (rad < 0f) {
				return	rad += Mathf.PI*2.0f;
			}
			return	rad;
	}

	/**
	 * Quaternion 差違計算
	 */
	public	static	Quaternion Diff(Quaternion q0, Quaternion q1)
	{
		Quaternion	qI;
		qI = new Quaternion();
		// Negating x, y and z gives the conjugate, which is the inverse for a unit quaternion. The
		// product inverse(q0)*q1 is the rotation that carries q0 onto q1.
		qI.x =	-q0.x;				/* ０の逆 */
		qI.y =	-q0.y;
		qI.z =	-q0.z;
		qI.w =	 q0.w;
		qI	*= q1;					/* どれだけ回したらQuaternion(1)と一致するか */
		
		return	qI;
	}

	/**
	 * 値を制限
	 */
	public	static	void	Clamp<T>(ref T val, T min, T max) where T : System.IComparable
	{
			// Values are compared through the non-generic IComparable, so value types are boxed on
			// each call.
			if (0 < val.CompareTo(max)) {
				val	=	max;						/* 上限 */
			} else if (val.CompareTo(min) < 0) {
				val	=	min;						/* 下限 */
			}
	}
	
	/**
	 * 値を制限
	 */
	public	static	float	Clamp0_1(int val, int min, int max)
	{
			int		w	= val;
			
			Clamp(ref w, min, max);					/* 値域制限 */
			
			// Example: val 15, min 10, max 20 gives 5/10 = 0.5. When min equals max, the float
			// division is 0/0 and yields NaN.
			w -= min;
			
			return w/(float)(max-min);
	}

	/**
	 * ローカル座標をワールド座標に変換
	 */
	public	static	void		Trans(out Vector3 v, Transform tra, Vector3 ofs)
	{
			v = tra.localToWorldMatrix.MultiplyPoint(ofs);
	}
	
	/**
	 * ローカル座標をワールド座標に変換
	 */
	public	static	void		Trans(out Vector3 v, Transform tra, float ofs_x, float ofs_y)
	{
			v = tra.localToWorldMatrix.MultiplyPoint(new Vector3(ofs_x, ofs_y));
	}
	
	/**
	 * 黒に近いかをチェック
	 */
	public	static	bool		isAlmostBlack(Color col, float range=0.01f)
	{
			// Abs lets negative channels from a colour difference count as near zero. Alpha is
			// ignored.
			return	(Mathf.Abs(col.r) < range
				&&	 Mathf.Abs(col.g) < range
				&&	 Mathf.Abs(col.b) < range);
	}

	/**
	 * 類似色かをチェック
	 */
	public	static	bool		isSimilar(Color col0, Color col1, float range=0.01f)
	{
			// The channel-wise difference is near black exactly when every RGB channel differs by
			// less than range.
			return	isAlmostBlack(col0 - col1, range);
	}
		
	/**
	 * 水平回転
	 */
	public static	Vector3		ApplyZ(Vector3 v, float ang_deg)
	{
			// Rotates counterclockwise about Z by degrees: (1,0,z) at 90 becomes (0,1,z), and z is
			// kept.
			float	rad = Mathf.Deg2Rad * ang_deg;			/* 角度をラジアンに変換 */
			float	cos = Mathf.Cos(rad);
			float	sin = Mathf.Sin(rad);
			return new Vector3(
					cos*v.x - sin*v.y
				,	cos*v.y + sin*v.x
				,	v.z			);
	}

	/**
	 * 水平回転 X
	 */
	public static	Vector3		ApplyZ_X(float vx, float ang_deg)
	{
			float	rad = Mathf.Deg2Rad * ang_deg;			/* 角度をラジアンに変換 */
			float	cos = Mathf.Cos(rad);
			float	sin = Mathf.Sin(rad);
			// Same as ApplyZ on (vx,0,0); the result's z is 0.
			return new Vector3(
					cos*vx
				,	sin*vx	);
	}
	
	/**
	 * XY平面上の内積
	 */
	public	static	float	DotXY(Vector3 v0, Vector3 v1)
	{
			return	v0.x*v1.x + v0.y*v1.y;
	}

	/**
	 * 目標との角度
	 *  目標との距離を勘案
	 */
	public	static	Vector3		GetVelocityToTarget(
					Vector3 tag,				/* 目標位置 */
					Vector3 org,				/* 自分の位置 */
					float	speed = 1f
					)
	{
			Vector3	disp = tag-org;				/* 相手との差違 */
			// With gravity y at -9.81, grav is -4.905. At speed 1, a target offset of (3,0,0)
			// gives (3,4.905,0). At speed 2, disp is doubled and grav becomes -2.4525.
			float	grav = Physics.gravity.y * 0.5f;
			
			/* 速度を勘案 */
			if (speed != 1f) {
					disp *= speed;								/* 距離を速度で伸張 */
					grav /= speed;								/* 加速度を距離に合わせて短く */
			}
	
			return	new Vector3(disp.x, disp.y - grav, disp.z);	/* わずかに上を目指し、同時に重力の影響を打ち消そうとする */
	}

	/**
	 * オブジェクトの位置をターゲットに向かって動かす
	 */
	public	static	void LerpPosition(GameObject obj, Vector3 tag, float rate)
	{
			obj.transform.position = Vector3.Lerp(obj.transform.position, tag, rate);
	}
	
	public	static	double	ToRoundDown(double dValue, int iDigits)
	{
			double dCoef = System.Math.Pow(10, iDigits);
			
			// Truncates toward zero at the given decimal digits: 2.567 with 2 digits gives 2.56,
			// and -2.567 gives -2.56.
			return dValue > 0 ?
				System.Math.Floor(dValue * dCoef) / dCoef :
				System.Math.Ceiling(dValue * dCoef) / dCoef;
	}
}
