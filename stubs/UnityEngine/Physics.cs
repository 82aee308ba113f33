// Stand-in for the Unity engine: Rigidbody, colliders, joints and Physics.
// Bodies move by their velocity and gravity at each fixed step; there is no collision detection, so rays hit only what a test's Host.Raycast answers.
using System;

namespace UnityEngine {
	[Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112,
	}

	public static class Physics {
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		/// <summary>The stand-in has no colliders in a physics scene: a ray hits what Host.Raycast answers, else nothing.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -5) {
			return Raycast(origin, direction, out RaycastHit hitInfo, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5) {
			hitInfo = new RaycastHit();
			Collider hit = Host.Raycast == null ? null : Host.Raycast(origin, direction, distance, layerMask, out hitInfo.m_Point, out hitInfo.m_Normal);
			if (hit == null) { hitInfo = new RaycastHit(); return false; }
			hitInfo.m_Collider = hit;
			hitInfo.m_Distance = (hitInfo.m_Point - origin).magnitude;
			return true;
		}
	}

	public struct RaycastHit {
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
	}

	public struct ContactPoint {
		internal Vector3 m_Point, m_Normal;
		internal Collider m_ThisCollider;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
	}

	public class Collision {
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];
		public Collider collider { get { return m_Collider; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public GameObject gameObject { get { return m_Collider ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider ? m_Collider.GetComponent<Rigidbody>() : null; } }
	}

	public class Rigidbody : Component {
		Vector3 m_Velocity;
		/// <summary>
		/// Set only by Sleep here; Unity also puts a body to sleep by itself once its motion falls
		/// below the sleep threshold.
		/// </summary>
		bool sleeping;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public RigidbodyConstraints constraints;
		public bool detectCollisions = true;
		public float maxAngularVelocity = 7f;

		/// <summary>Setting the velocity wakes the body, as in Unity.</summary>
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		/// <summary>
		/// Moves the transform at once, where Unity applies the move during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { sleeping = true; m_Velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		/// <summary>One fixed step: gravity into the velocity, frozen axes held, then the transform moved and turned.</summary>
		internal override void EngineFixedUpdate(float dt) {
			if (isKinematic || sleeping) return;
			if (useGravity) m_Velocity = m_Velocity + Physics.gravity * dt;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
			angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
			if (m_Velocity.sqrMagnitude > 0f) transform.position = transform.position + m_Velocity * dt;
			float turn = angularVelocity.magnitude;
			if (turn > 0f) transform.rotation = Quaternion.AngleAxis(turn * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>The world-space box around the collider.</summary>
		public Bounds bounds { get { return LocalBounds().Transformed(transform.localToWorldMatrix); } }
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
		public Vector3 ClosestPointOnBounds(Vector3 position) {
			Bounds b = bounds;
			Vector3 min = b.center - b.extents, max = b.center + b.extents;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBounds() { return new Bounds(center, new Vector3(radius, radius, radius) * 2f); }
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The capsule's axis: 0 = X, 1 = Y, 2 = Z.</summary>
		int direction = 1;
		internal override Bounds LocalBounds() {
			float d = radius * 2f, h = Mathf.Max(height, d);
			return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
		}
	}

	/// <summary>
	/// Without a mesh its bounds stay a zero-size box at the pivot, whereas Unity's wrap the shared
	/// mesh.
	/// </summary>
	public class MeshCollider : Collider {
	}

	public struct JointMotor {
		public float targetVelocity;
	}

	public struct JointLimits {
		public float max;
	}

	/// <summary>
	/// Drives nothing here: motor and limits are plain fields no step reads, whereas in Unity they
	/// are properties that act on the body.
	/// </summary>
	public class HingeJoint : Component {
		public JointMotor motor;
		public JointLimits limits;
	}
}
