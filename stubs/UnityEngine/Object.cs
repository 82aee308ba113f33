// Stand-in for the Unity engine: UnityEngine.Object (SKELETON: the engine-core helper fills it in).
namespace UnityEngine {
	public class Object {
		public string name { get; set; }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
	}
}
