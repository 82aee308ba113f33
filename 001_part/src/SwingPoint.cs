/*
 * Anchor for a swing bar. Start drives the bar's hinge motor at speed, negated when isRight. Each
 * update reads the Spinner's z angular velocity and sets the animator's isLeft to whether it is
 * negative, leaving the bool unchanged while the velocity is about zero. Awake places the object
 * on layer 15 and needs swingPoint assigned to cache the Spinner.
 */
using UnityEngine;

public class SwingPoint : ReactionObjectBase {
    public float	cameraOffsetX = 0.0f;
    public float	cameraOffsetY = 0.0f;
    public float	cameraOffsetZ = 0.0f;
    
    [SerializeField]
    private GameObject swingBar = null;
    [SerializeField]
    private GameObject swingPoint = null;
    [SerializeField]
    private bool isRight = false;
    [SerializeField]
    private float speed = 7.0f;
    private Spinner spinner;
    private Animator animator;
	
    void Awake()
    {
        base.Awake();
		MainMenu.SetLayer(this.gameObject, 15);
        spinner = swingPoint.GetComponent<Spinner>();
        animator = GetComponent<Animator>();
    }
	// Use this for initialization
	void Start ()
    {
        base.Start();
		HingeJoint hinge = swingBar.GetComponent<HingeJoint>();
		if(hinge)
		{
			// JointMotor is a struct, so the hinge's motor is copied, changed and assigned back;
			// only targetVelocity changes.
			JointMotor motor = new JointMotor();
			if(isRight)
			{
				motor = hinge.motor;
				motor.targetVelocity = -speed;
				hinge.motor = motor;
			}
			else
			{
				motor = hinge.motor;
				motor.targetVelocity = speed;
				hinge.motor = motor;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
    {
        base.Update();

        float zVel = spinner.rigidbody.angularVelocity.z;
        if(!Mathf.Approximately(zVel, 0.0f))
            animator.SetBool("isLeft", zVel < 0.0f);
	}
    public GameObject GetSwingBar()
    {
        return swingBar;
    }

    public Spinner GetSpinner()
    {
        // Returns null whenever swingPoint is unset, even if a Spinner was cached earlier.
        if (swingPoint)
            return spinner;
        return null;
    }
}
