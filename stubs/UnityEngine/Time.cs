// Stand-in for the Unity engine: Time (advanced by Host.Step).
namespace UnityEngine {
	public static class Time {
		/// <summary>Seconds of this frame, scaled by timeScale (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; } = 0.02f;
		/// <summary>Scaled seconds since the start, at the beginning of this frame.</summary>
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>Seconds of this frame not scaled by timeScale (for animators on unscaled time).</summary>
		internal static float unscaledDeltaTime { get; private set; }

		internal static void BeginFrame(float dt) {
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() {
			deltaTime = 0f;
			time = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
