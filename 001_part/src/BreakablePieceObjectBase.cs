/*
 * Shared state for debris pieces: a spawner sets the initial velocities, the frame delay, the
 * piece type and the step through these properties, and each subclass runs its own step machine on
 * the protected fields.
 */
using UnityEngine;

public class BreakablePieceObjectBase : GfMonoBehaviour
{
	public enum ACTION_STEP : int
	{
		INIT = 0,
		WAIT,
		IGNORE,
		EXEC,
		END,
	}
    public enum PIECE_TYPE : byte
    {
        NO_RIGIDBODY = 0,
        MESH_COLLIDER,
        BOX_COLLIDER,
    }

	protected Vector3 initVelocity;
	protected Vector3 initAngularVelocity;
	protected ACTION_STEP actionStep;
    protected sbyte delayFrame;
    PIECE_TYPE pieceType;
	public Vector3 InitVelocity
	{
		get
		{
			return (initVelocity);
		}
		set
		{
			initVelocity = value;
		}
	}

	public Vector3 InitAngularVelocity
	{
		get
		{
			return (initAngularVelocity);
		}
		set
		{
            // Only NO_RIGIDBODY pieces have each spin axis clamped to -7..7; e.g. (10, -3, -9) is
            // stored as (7, -3, -7).
            if (pieceType == PIECE_TYPE.NO_RIGIDBODY)
            {
                initAngularVelocity = new Vector3(Mathf.Clamp(value.x, -7f, 7f), Mathf.Clamp(value.y, -7f, 7f), Mathf.Clamp(value.z, -7f, 7f));
            }
            else
            {
                initAngularVelocity = value;
            }
		}
	}

    public sbyte DelayFrame
	{
		get
		{
			return (delayFrame);
		}
		set
		{
			delayFrame = value;
		}
	}

	public ACTION_STEP ActionStep
	{
		get
		{
			return (actionStep);
		}
		set
		{
			actionStep = value;
		}
	}

    public PIECE_TYPE PieceType { get { return (pieceType); } set { pieceType = value; } }
}
