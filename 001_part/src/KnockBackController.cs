/*
 * Gives a breakable object an optional knock-back on the character that broke it. At Start it
 * subscribes to the break event of the ReactionObjectBase on the same object. When the break is
 * reported it pushes the colliding character away and unsubscribes, so it acts at most once.
 */
using UnityEngine;

public class KnockBackController : GfMonoBehaviour
{
	
    /// <summary>
    /// Records whether the handler is still attached, so that the break handler and OnDestroy
    /// unsubscribe only once between them.
    /// </summary>
    private bool	         setBreakEventHandler = false;
    private ReactionObjectBase reactionObject;
	
	#region	Inspectors.
    [SerializeField] private bool enableBreakKnockBack = false;
    [SerializeField] private float knockBackForce = 5.0f;
    [SerializeField] private float upForce = 15.0f;
	#endregion
	
	public KnockBackController()	{	}
	
	#region	Callbacks.
	private void	Start()
	{
        reactionObject = GetComponent<ReactionObjectBase>();
        if (reactionObject) { 
            reactionObject.breakEventHandle += BreakEventHandler;
            setBreakEventHandler = true;
        }
	}
	
	private void Update ()
	{
	}
	#endregion
	
    public void BreakEventHandler(ReactionObjectBase reactionObject)
    {
        if (enableBreakKnockBack) {
            BreakKnockBack(reactionObject);
        }
        // Unsubscribing on the first break keeps any later break report from pushing the character
        // again.
        if (setBreakEventHandler) {
            reactionObject.breakEventHandle -= BreakEventHandler;
            setBreakEventHandler = false;
        }
    }


    private void BreakKnockBack(ReactionObjectBase reactionObject)
    {
        CharacterBase cb = reactionObject.CollideCharacter;
        if (cb) {
            // The push points from this object toward the character; at 5 force, a character
            // directly to the right gets x = 5, and only that x part is passed, with upForce as
            // the vertical part.
            Vector3 dir = reactionObject.CollideCharacter.transform.position - this.transform.position;
            dir.Normalize();
            dir *= knockBackForce;
            
           cb.SetKnockBack(gameObject, dir.x, upForce);
        }
    }

    private void OnDestroy()
    {
        if (setBreakEventHandler) {
            reactionObject.breakEventHandle -= BreakEventHandler;
            setBreakEventHandler = false;
        }
    }
}
