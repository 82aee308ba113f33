// Stand-in for the Unity engine: Transform (SKELETON: the engine-core helper fills it in).
namespace UnityEngine {
	public class Transform : Component {
	}
}
