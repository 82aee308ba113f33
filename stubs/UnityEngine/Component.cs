// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		internal override string GetName() { return gameObject != null ? gameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (gameObject != null) gameObject.name = value; else base.SetName(value); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		/// <summary>Host hook: called once a frame, before the scripts' Update, for every component of an active object (state holders such as Animator advance here).</summary>
		internal virtual void EngineUpdate(float deltaTime) { }
		/// <summary>Host hook: called at each fixed step, before the scripts' FixedUpdate (Rigidbody moves here).</summary>
		internal virtual void EngineFixedUpdate(float fixedDeltaTime) { }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set { if (isEnabled != value) { isEnabled = value; Host.Refresh(this); } }
		}
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Frame-loop state: Awake done, OnEnable sent (and no OnDisable since), Start done.</summary>
		internal bool awoken, enableSent, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
	}

	public class YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object waitFor;
		internal int waitFrame;
		internal float waitUntil;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
