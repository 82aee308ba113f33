/*
 * Finds the Animator on the child named "Cutin" and latches isEnd once that Animator's base-layer
 * state has played through one full length.
 */
using UnityEngine;

public class CutinControl : GfMonoBehaviour {
	private Animator animator;
	private bool _isEnd = false;
	public bool isEnd
	{
		get { return _isEnd; }
		private set { _isEnd = value; }
	}

	void Start () {
		GameObject cutin = transform.FindChild("Cutin").gameObject;
		animator = cutin.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!isEnd)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
			{
				// Nothing here clears the flag once it is set.
				isEnd = true;
			}
		}
	}
}
