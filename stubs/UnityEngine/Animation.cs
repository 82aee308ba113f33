// Stand-in for the Unity engine: Animator (Mecanim) and the legacy Animation as state holders.
// There are no controller assets or curves: Play/CrossFade set the state, time grows over a placeholder length of 1 second
// (a legacy clip given by a scene or prefab has its own length and wrap mode: Loop, PingPong and ClampForever play on).
// What a controller asset would hold is set by a prefab description: layer names, the entry state, transitions (at a state's end,
// on a bool or trigger, or on a float or int against a value), animation events (sent as messages when a state's time passes
// theirs), and the update mode.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public abstract class TrackedReference {
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
	}

	/// <summary>A clip's length and wrap mode as a scene or prefab gives them (a placeholder of 1 second, Default, when not given).</summary>
	public class AnimationClip : Object {
		public float length { get; internal set; } = Animator.PlaceholderLength;
		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public struct AnimatorStateInfo {
		internal int fullHash, shortHash;
		internal float time;
		/// <summary>The hash of "Layer.State", as Unity 4 gives it.</summary>
		public int nameHash { get { return fullHash; } }
		public float normalizedTime { get { return time / Animator.PlaceholderLength; } }
		/// <summary>True for the state's name alone or with its layer ("Base.idle").</summary>
		public bool IsName(string name) {
			int hash = Animator.StringToHash(name);
			return hash == fullHash || hash == shortHash;
		}
	}

	public class Animator : Behaviour {
		internal const float PlaceholderLength = 1f;
		static readonly Dictionary<int, string> hashedNames = new Dictionary<int, string>();
		static uint[] crcTable;

		public float speed = 1f;
		/// <summary>The controller's layer names (the game names its base layer "Base").</summary>
		[SerializeField] string[] layers = { "Base" };
		/// <summary>The controller's entry state, entered on each layer where nothing has played yet.</summary>
		[SerializeField] string entryState;
		/// <summary>"from>to": the state that follows a state once it has played to its end; "from>to:p" as soon as the bool or
		/// trigger p is set (the trigger is then reset); "from>to:!p" as soon as the bool p is false; "from>to:p<v" (or >, =, !=)
		/// as soon as the float or int p compares so with v.</summary>
		[SerializeField] string[] transitions;
		/// <summary>"state@time>Method" or "state@time>Method(arg)": an animation event, sent to the object's scripts when the state's time passes time.</summary>
		[SerializeField] string[] events;
		/// <summary>AnimatorUpdateMode.UnscaledTime: runs while timeScale is 0.</summary>
		[SerializeField] bool unscaledTime;
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly HashSet<int> triggers = new HashSet<int>();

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

		public int layerCount { get { return layers.Length; } }
		public string GetLayerName(int layerIndex) { return layerIndex < layers.Length ? layers[layerIndex] : string.Empty; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			AnimatorStateInfo info;
			if (layerIndex < layers.Length && !states.ContainsKey(layerIndex) && !string.IsNullOrEmpty(entryState)) Play(entryState, layerIndex, 0f);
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

		/// <summary>Advances every layer's state time by deltaTime scaled by speed, sends the events passed, and takes the first transition that holds.</summary>
		public void Update(float deltaTime) {
			for (int layer = 0; layer < layers.Length; layer++) GetCurrentAnimatorStateInfo(layer);
			foreach (int layer in new List<int>(states.Keys)) {
				AnimatorStateInfo info = states[layer];
				float before = info.time;
				info.time += deltaTime * speed;
				states[layer] = info;
				foreach (string e in events ?? new string[0]) {
					string[] parts = e.Split('@', '>', '(', ')');
					float at = float.Parse(parts[1], CultureInfo.InvariantCulture);
					if (info.IsName(parts[0]) && before <= at && at < info.time) Host.SendMessage(gameObject, parts[2], parts.Length > 3 ? parts[3] : null);
				}
				if (states[layer].fullHash != info.fullHash) continue;
				foreach (string transition in transitions ?? new string[0]) {
					int colon = transition.IndexOf(':');
					string[] parts = (colon < 0 ? transition : transition.Substring(0, colon)).Split('>');
					if (!info.IsName(parts[0])) continue;
					if (colon < 0) {
						if (info.time < PlaceholderLength) continue;
						Play(parts[1], layer, (info.time - PlaceholderLength) / PlaceholderLength);
						break;
					}
					if (!Holds(transition.Substring(colon + 1))) continue;
					Play(parts[1], layer, 0f);
					break;
				}
			}
		}
		internal override void EngineUpdate(float deltaTime) {
			if (enabled) Update(unscaledTime ? Time.unscaledDeltaTime : deltaTime);
		}

		/// <summary>"p" (a bool set, or a trigger, then reset), "!p" (a bool not set), or a float or int p compared: "p<v", "p>v", "p=v", "p!=v".</summary>
		bool Holds(string condition) {
			int at = condition.IndexOfAny(new[] { '<', '>', '=' });
			if (at < 0) {
				int flag = StringToHash(condition.TrimStart('!'));
				return condition[0] == '!' ? !GetParameter<bool>(flag) : GetParameter<bool>(flag) || triggers.Remove(flag);
			}
			bool not = condition[at - 1] == '!';
			object value;
			parameters.TryGetValue(StringToHash(condition.Substring(0, not ? at - 1 : at)), out value);
			float current = value is int ? (int)value : value is float ? (float)value : 0f;
			float given = float.Parse(condition.Substring(at + 1), CultureInfo.InvariantCulture);
			return condition[at] == '<' ? current < given : condition[at] == '>' ? current > given : (current == given) != not;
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
		/// <summary>A trigger stays set until a transition takes it or it is reset.</summary>
		public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }
		public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }
	}

	public sealed class AnimationState : TrackedReference {
		internal bool enabled;
		internal readonly AnimationClip clip;
		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
		public string name { get; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public float length { get { return clip ? clip.length : Animator.PlaceholderLength; } }
		internal void Stop() {
			enabled = false;
			time = 0f;
		}
	}

	public sealed class Animation : Behaviour {
		public AnimationClip clip;
		/// <summary>The clips of the component, as a scene or prefab lists them (Unity's serialized name).</summary>
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		public bool playAutomatically = true;
		public bool animatePhysics;
		/// <summary>Used by the states whose clip's wrap mode is Default: Default and Once end at the clip's length.</summary>
		public WrapMode wrapMode = WrapMode.Default;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>The state of that clip name (the clip of that name listed, if any); any name gets a placeholder state.</summary>
		public AnimationState this[string name] {
			get {
				AnimationState state;
				if (!states.TryGetValue(name, out state))
					states[name] = state = new AnimationState(name, clip && clip.name == name ? clip : System.Array.Find(m_Animations, c => c && c.name == name));
				return state;
			}
		}
		string DefaultName { get { return clip ? clip.name : string.Empty; } }

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState(newName, clip); }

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
				WrapMode mode = state.clip && state.clip.wrapMode != WrapMode.Default ? state.clip.wrapMode : wrapMode;
				bool ends = mode == WrapMode.Default || mode == WrapMode.Once;
				if (state.time < 0f || (ends && state.time >= state.length)) state.Stop();
			}
		}
	}
}
