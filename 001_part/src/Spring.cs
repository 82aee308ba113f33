/*
 * A damped spring that moves a point toward a target by one fixed step per call, with a constant
 * downward pull. Reset places the point and stops it.
 */
using UnityEngine;

[System.Serializable]
public	class Spring {
	public Vector3 position;
	Vector3 velocity;

	[SerializeField]
	float damping;		//減衰係数
	[SerializeField]
	float stiffness;	//バネ定数
	[SerializeField]
	float mass;			//質量
	[SerializeField]
	float gravity;		//重力

	public Spring(float d=0.1f, float s=0.5f,float m=1.0f,float g=0.2722223f )
	{
		this.damping = d;
		this.stiffness = s;
		this.mass = m;
		this.gravity = g;
	}

	public void Reset( Vector3 pos )
	{
		this.position = pos;
		this.velocity = Vector3.zero;
	}
	
	public void Calculate(Vector3 tag_pos)
	{
		//物理計算
		Vector3 force = ((tag_pos - this.position) * this.stiffness - new Vector3(0, this.gravity)) / this.mass;
		// With the defaults, a target 10 along X from rest at 0 gives force (5, −0.27). Velocity
		// becomes (0.5, −0.027), and the point moves by that amount.
		this.velocity = (this.velocity + force) * this.damping;
		this.position = this.position + this.velocity;
	}
}
