// Stand-in for the Unity engine: GameObject (SKELETON: the engine-core helper fills it in).
namespace UnityEngine {
	public sealed class GameObject : Object {
		public Transform transform { get; internal set; }
		public T GetComponent<T>() { return default(T); }
	}
}
