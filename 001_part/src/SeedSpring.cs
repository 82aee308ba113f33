/*
 * A spring part four levels under a SeedSpringPlatform. When OnTop runs, it sets that platform's
 * elastic request before running the base spring behaviour.
 */
using UnityEngine;

public class SeedSpring : SpringObjectBase
{
	private SeedSpringPlatform parentObject;
	
	// Use this for initialization
	protected void Start()
	{
		base.Start();
		GameObject node = gameObject.transform.parent.parent.parent.parent.gameObject;
		parentObject = node.GetComponent<SeedSpringPlatform>();
	}

	protected override void OnTop() {
		parentObject.elasticRequest = true;
		base.OnTop ();
	}
}
