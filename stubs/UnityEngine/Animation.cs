// Stand-in for the Unity engine: Animator (Mecanim) and the legacy Animation as state holders.
// There are no controller assets or curves: Play/CrossFade set the state, time grows over a placeholder length of 1 second.
// The controller's data that menus wait on is set by a prefab description: the entry state, the state each one moves to when it ends, and the update mode.
using System.Collections.Generic;

namespace UnityEngine {
	public abstract class TrackedReference {
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
	}

	public class AnimationClip : Object {
	}

	public enum WrapMode { Default = 0, Once = 1 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public struct AnimatorStateInfo {
		internal int fullHash, shortHash;
		internal float time;
		/// <summary>The hash of "Layer.State", as Unity 4 gives it.</summary>
		public int nameHash { get { return fullHash; } }
		public float normalizedTime { get { return time / Animator.PlaceholderLength; } }
		/// <summary>True for the state's name alone or with its layer ("Base Layer.idle").</summary>
		public bool IsName(string name) {
			int hash = Animator.StringToHash(name);
			return hash == fullHash || hash == shortHash;
		}
	}

	public class Animator : Behaviour {
		internal const float PlaceholderLength = 1f;
		const string BaseLayer = "Base Layer";
		static readonly Dictionary<int, string> hashedNames = new Dictionary<int, string>();
		static uint[] crcTable;

		public float speed = 1f;
		/// <summary>The controller's entry state, entered when nothing has played yet.</summary>
		[SerializeField] string entryState;
		/// <summary>"from>to": the state that follows a state once it has played to its end.</summary>
		[SerializeField] string[] transitions;
		/// <summary>AnimatorUpdateMode.UnscaledTime: runs while timeScale is 0.</summary>
		[SerializeField] bool unscaledTime;
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		/// <summary>Unity's hash of a state or parameter name (CRC-32).</summary>
		public static int StringToHash(string name) {
			if (crcTable == null) {
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty)) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			int hash = (int)(crc ^ 0xFFFFFFFFu);
			lock (hashedNames) hashedNames[hash] = name;
			return hash;
		}

		public int layerCount { get { return 1; } }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? BaseLayer : string.Empty; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			AnimatorStateInfo info;
			if (layerIndex == 0 && !states.ContainsKey(0) && !string.IsNullOrEmpty(entryState)) Play(entryState, 0, 0f);
			states.TryGetValue(layerIndex, out info);
			return info;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			Play(StringToHash(stateName), layer, normalizedTime);
		}
		/// <summary>Enters the state named by its short or full-path hash; time 0 unless normalizedTime is given or the state already runs.</summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			if (layer < 0) layer = 0;
			string layerName = GetLayerName(layer);
			string name;
			lock (hashedNames) hashedNames.TryGetValue(stateNameHash, out name);
			AnimatorStateInfo next = new AnimatorStateInfo { fullHash = stateNameHash, shortHash = stateNameHash };
			if (name != null) {
				string shortName = name.StartsWith(layerName + ".") ? name.Substring(layerName.Length + 1) : name;
				next.shortHash = StringToHash(shortName);
				next.fullHash = StringToHash(layerName + "." + shortName);
			}
			AnimatorStateInfo current;
			states.TryGetValue(layer, out current);
			if (float.IsNegativeInfinity(normalizedTime)) next.time = current.fullHash == next.fullHash ? current.time : 0f;
			else next.time = normalizedTime * PlaceholderLength;
			states[layer] = next;
		}

		/// <summary>Advances every layer's state time by deltaTime scaled by speed; a state that has ended moves on by its transition.</summary>
		public void Update(float deltaTime) {
			GetCurrentAnimatorStateInfo(0);
			List<int> layers = new List<int>(states.Keys);
			foreach (int layer in layers) {
				AnimatorStateInfo info = states[layer];
				info.time += deltaTime * speed;
				states[layer] = info;
				if (info.time < PlaceholderLength || transitions == null) continue;
				foreach (string transition in transitions) {
					string[] fromTo = transition.Split('>');
					if (info.IsName(fromTo[0])) { Play(fromTo[1], layer, (info.time - PlaceholderLength) / PlaceholderLength); break; }
				}
			}
		}
		internal override void EngineUpdate(float deltaTime) {
			if (enabled) Update(unscaledTime ? Time.unscaledDeltaTime : deltaTime);
		}

		T GetParameter<T>(int id) {
			object value;
			return parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T);
		}
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public float GetFloat(string name) { return GetParameter<float>(StringToHash(name)); }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public int GetInteger(string name) { return GetParameter<int>(StringToHash(name)); }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public bool GetBool(string name) { return GetParameter<bool>(StringToHash(name)); }
		/// <summary>A trigger stays set until reset: with no controller no transition consumes it.</summary>
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
	}

	public sealed class AnimationState : TrackedReference {
		internal bool enabled;
		internal AnimationState(string name) { this.name = name; }
		public string name { get; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public float length { get { return Animator.PlaceholderLength; } }
		internal void Stop() {
			enabled = false;
			time = 0f;
		}
	}

	public sealed class Animation : Behaviour {
		public AnimationClip clip;
		public bool playAutomatically = true;
		public bool animatePhysics;
		/// <summary>The game sets only Default and Once: every clip ends at its length.</summary>
		public WrapMode wrapMode = WrapMode.Default;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>The state of that clip name; any name gets a placeholder state.</summary>
		public AnimationState this[string name] {
			get {
				AnimationState state;
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState(name);
				return state;
			}
		}
		string DefaultName { get { return clip ? clip.name : string.Empty; } }

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState(newName); }

		public bool isPlaying {
			get {
				foreach (AnimationState state in states.Values) if (state.enabled) return true;
				return false;
			}
		}
		public bool IsPlaying(string name) {
			AnimationState state;
			return states.TryGetValue(name, out state) && state.enabled;
		}

		public bool Play() { return Play(DefaultName, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return Play(DefaultName, mode); }
		/// <summary>Starts the clip and stops the others (of its layer, or all); a clip already playing is not rewound.</summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) {
			AnimationState target = this[animation];
			foreach (AnimationState state in states.Values) {
				if (state != target && (mode == PlayMode.StopAll || state.layer == target.layer)) state.Stop();
			}
			if (!target.enabled) {
				target.enabled = true;
				target.time = 0f;
			}
			return true;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

		public void Stop() {
			foreach (AnimationState state in states.Values) state.Stop();
		}
		public void Stop(string name) { this[name].Stop(); }
		public void Rewind() {
			foreach (AnimationState state in states.Values) state.time = 0f;
		}
		public void Rewind(string name) { this[name].time = 0f; }
		/// <summary>Samples the current state: there are no curves to apply.</summary>
		public void Sample() { }

		internal override void EngineUpdate(float deltaTime) {
			if (!enabled) return;
			foreach (AnimationState state in states.Values) {
				if (!state.enabled) continue;
				state.time += deltaTime * state.speed;
				if (state.time >= state.length || state.time < 0f) state.Stop();
			}
		}
	}
}
