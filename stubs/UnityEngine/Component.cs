// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (SKELETON: the engine-core helper fills it in).
namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		/// <summary>Host hook: called once a frame, before the scripts' Update, for every component of an active object (state holders such as Animator advance here).</summary>
		internal virtual void EngineUpdate(float deltaTime) { }
		/// <summary>Host hook: called at each fixed step, before the scripts' FixedUpdate (Rigidbody moves here).</summary>
		internal virtual void EngineFixedUpdate(float fixedDeltaTime) { }
	}
	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}
	public class MonoBehaviour : Behaviour {
	}
}
