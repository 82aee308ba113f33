/*
 * An empty marker component; PierBreakPier spots cannon balls by its presence on the entering
 * object or one of its ancestors.
 */
using UnityEngine;

public class PierCannonBall : GfMonoBehaviour
{
	public PierCannonBall () {}
	
	
	void Start()
	{}
	
	private void Update()
	{}
	
	private void OnCollisionEnter(Collision other)
	{
	}
}
