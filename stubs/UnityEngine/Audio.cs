// Stand-in for the Unity engine: AudioClip and AudioSource as state holders (no sound is output).
// A clip lasts a placeholder 1 second. The SoundManagerPro stand-in in Plugins reads the internal members below.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plugins")]

namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }

	public class AudioClip : Object {
		internal const float PlaceholderLength = 1f;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		float level = 1f;
		/// <summary>Kept within 0..1, as Unity keeps it (float.MaxValue, SoundManagerPro's "default", gives 1).</summary>
		public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
		public float panLevel = 1f;
		public float dopplerLevel = 1f;
		public float spread;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		internal bool loop;
		bool playing;
		internal float time;

		/// <summary>Playing from Play until the clip's end (never ending when it loops).</summary>
		public bool isPlaying { get { return playing; } }
		public void Play() {
			playing = clip;
			time = 0f;
		}
		internal void Stop() {
			playing = false;
			time = 0f;
		}
		internal override void EngineUpdate(float deltaTime) {
			if (!playing) return;
			time += deltaTime;
			if (!loop && time >= AudioClip.PlaceholderLength) Stop();
		}
	}
}
