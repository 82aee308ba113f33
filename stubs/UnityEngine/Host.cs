// Stand-in for the Unity engine: the host side of the player (frame loop, messages by name, coroutines, destroys, level loads).
// Host is not a Unity API: the start (stubs/Player) and the tests drive the engine through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		static readonly List<GameObject> scene = new List<GameObject>();
		/// <summary>ScriptableObjects made at run time (CreateInstance, Instantiate): FindObjectOfType finds them.</summary>
		static readonly List<Object> loose = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static string pendingLevel;
		static AsyncOperation pendingLevelOp;
		static float fixedTimeLeft;

		/// <summary>Called when a level load completes (old scene unloaded, before OnLevelWasLoaded) to add that level's objects.</summary>
		public static Action<string> LevelLoading;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>Folder that Resources.Load reads.</summary>
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Root of Application.dataPath and streamingAssetsPath.</summary>
		public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin");
		/// <summary>The project's Script Execution Order settings: script class name to order (default 0, lower first).
		/// It orders Awake/OnEnable of objects waking together, and Start/Update/LateUpdate/FixedUpdate.</summary>
		public static readonly Dictionary<string, int> ExecutionOrder = new Dictionary<string, int>();
		/// <summary>Stands in for the scene's colliders: when set, Physics.Raycast asks it (origin, direction, max distance, layer mask)
		/// and a collider it returns is the hit, at the point and normal it gives. Null (the default): rays hit nothing.</summary>
		public static RaycastAnswer Raycast;
		public delegate Collider RaycastAnswer(Vector3 origin, Vector3 direction, float distance, int layerMask, out Vector3 point, out Vector3 normal);
		/// <summary>Exceptions thrown by scripts (logged and skipped, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Destroys every object and clears input, time, level name, quit flag and caches.</summary>
		public static void Reset() {
			foreach (GameObject go in scene.ToArray()) MarkDestroyed(go);
			scene.Clear();
			foreach (Object o in loose) o.destroyed = true;
			loose.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			pendingLevel = null;
			fixedTimeLeft = 0f;
			Resources.ClearCache();
			Input.Reset();
			Time.Reset();
			Application.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			QuitRequested = false;
			Raycast = null;
			Errors.Clear();
		}

		/// <summary>Runs one frame: level load, Start, fixed steps, Update, coroutines, LateUpdate, rendering (OnWillRenderObject), destroys.</summary>
		public static void Step(float deltaTime = 1f / 60f) {
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			if (pendingLevel != null) LoadLevelNow();
			RunStarts();
			fixedTimeLeft += Time.deltaTime;
			float frameDelta = Time.deltaTime, fixedDelta = Time.fixedDeltaTime;
			while (fixedTimeLeft >= fixedDelta - 1e-6f) {
				fixedTimeLeft -= fixedDelta;
				Time.deltaTime = fixedDelta;
				foreach (Component c in ActiveComponents()) c.EngineFixedUpdate(fixedDelta);
				foreach (MonoBehaviour mb in Behaviours()) if (Live(mb) && mb.started) Send(mb, "FixedUpdate");
				Time.deltaTime = frameDelta;
				RunStarts();
			}
			foreach (Component c in ActiveComponents()) c.EngineUpdate(frameDelta);
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!Live(mb)) continue;
				if (!mb.started) { mb.started = true; Send(mb, "Start"); }
				Send(mb, "Update");
			}
			SendToObjectsWith(c => c is Animator a && a.enabled, "OnAnimatorMove");
			RunCoroutines();
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb) && mb.started) Send(mb, "LateUpdate");
			if (Object.FindObjectsOfType(typeof(Camera)).Any(c => ((Camera)c).enabled)) SendToObjectsWith(c => c is Renderer r && r.enabled, "OnWillRenderObject");
			float now = Time.time + 1e-5f;
			var due = pendingDestroys.Where(p => p.Value <= now).ToList();
			pendingDestroys.RemoveAll(p => p.Value <= now);
			foreach (var p in due) if (p.Key) DestroyNow(p.Key);
		}
		public static void Run(int frames, float deltaTime = 1f / 60f) { for (int i = 0; i < frames; i++) Step(deltaTime); }

		/// <summary>The keys held from the next frame on (GetKeyDown is true the first frame a key is held).</summary>
		public static void SetKeys(params KeyCode[] keys) { Input.SetHeld(keys); }
		public static void PressKey(KeyCode key) { Input.Hold(key, true); }
		public static void ReleaseKey(KeyCode key) { Input.Hold(key, false); }
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }

		/// <summary>Sends a message to every script of the object that has that method (like Unity's SendMessage); true if one did.</summary>
		public static bool SendMessage(GameObject target, string methodName, object value = null) {
			bool any = false;
			foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToArray()) any |= Send(mb, methodName, value, value != null);
			return any;
		}
		/// <summary>Sends the message to the live scripts of each active object holding a component that qualifies
		/// (an enabled Animator: OnAnimatorMove; an enabled renderer, which a camera draws: OnWillRenderObject).</summary>
		static void SendToObjectsWith(Func<Component, bool> holder, string message) {
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy && go.components.Any(holder))
					foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) if (Live(mb)) Send(mb, message);
		}
		/// <summary>The application loses (true) or regains (false) focus: OnApplicationPause to every script.</summary>
		public static void ApplicationPause(bool paused) {
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "OnApplicationPause", paused, true);
		}

		#region scene registry
		internal static void Register(GameObject go) { scene.Add(go); }
		internal static void Track(Object o) { loose.Add(o); }
		internal static List<Object> LooseObjects() { loose.RemoveAll(o => o.destroyed); return loose.ToList(); }
		internal static List<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToList(); }
		static List<MonoBehaviour> Behaviours() { return InOrder(scene.SelectMany(g => g.components.OfType<MonoBehaviour>())).ToList(); }
		static IEnumerable<T> InOrder<T>(IEnumerable<T> components) {
			return ExecutionOrder.Count == 0 ? components : components.OrderBy(c => ExecutionOrder.TryGetValue(c.GetType().Name, out int order) ? order : 0);
		}
		static List<Component> ActiveComponents() { return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList(); }
		/// <summary>Gets Update-style messages: awake, enabled, active, not destroyed.</summary>
		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enableSent; }
		#endregion

		#region life cycle
		static void RunStarts() {
			for (bool again = true; again; ) {
				again = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.started && Live(mb)) { mb.started = true; again = true; Send(mb, "Start"); }
			}
		}

		/// <summary>Awake (once, when the object is active) and OnEnable/OnDisable as the state asks.</summary>
		internal static void Wake(Component c) {
			var mb = c as MonoBehaviour;
			if (mb == null || !mb.gameObject.inScene || mb.destroyed) return;
			if (!mb.awoken && mb.gameObject.activeInHierarchy) { mb.awoken = true; Send(mb, "Awake"); }
			Refresh(mb);
		}
		internal static void Refresh(Behaviour b) {
			var mb = b as MonoBehaviour;
			if (mb == null || mb.gameObject == null) return;
			bool on = !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
			if (on == mb.enableSent) return;
			mb.enableSent = on;
			if (!mb.gameObject.activeInHierarchy) coroutines.RemoveAll(co => co.owner == mb);
			Send(mb, on ? "OnEnable" : "OnDisable");
		}
		internal static void ActivationChanged(GameObject go) {
			foreach (Component c in InOrder(go.ComponentsInChildren(true)).ToList()) Wake(c);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		/// <summary>OnDisable and OnDestroy, then the object (a game object with its children) equals null.</summary>
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed || obj is Transform) return;
			var go = obj as GameObject;
			var c = obj as Component;
			if (go == null && c == null) {
				Send(obj, "OnDisable");
				Send(obj, "OnDestroy");
				obj.destroyed = true;
				return;
			}
			var scripts = (go != null ? go.ComponentsInChildren(true) : new[] { c }).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour mb in scripts) if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
			foreach (MonoBehaviour mb in scripts) if (mb.awoken) Send(mb, "OnDestroy");
			if (go != null) {
				go.transform.SetParentRaw(null);
				MarkDestroyed(go);
			} else {
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				coroutines.RemoveAll(co => co.owner == c);
			}
		}
		static void MarkDestroyed(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			scene.Remove(go);
			coroutines.RemoveAll(co => co.owner.gameObject == go);
		}
		#endregion

		#region level loading
		internal static AsyncOperation RequestLevel(string name) {
			pendingLevel = name;
			return pendingLevelOp = new AsyncOperation();
		}
		/// <summary>Unloads every root object not kept by DontDestroyOnLoad (kept children move to the root), then the hook and OnLevelWasLoaded.</summary>
		static void LoadLevelNow() {
			string name = pendingLevel;
			AsyncOperation op = pendingLevelOp;
			pendingLevel = null;
			foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) {
				foreach (Transform kept in root.GetComponentsInChildren<Transform>(true).Where(t => t.gameObject.keepOnLoad && t != root.transform))
					kept.parent = null;
				DestroyNow(root);
			}
			Application.loadedLevelName = name;
			if (LevelLoading != null) LevelLoading(name);
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "OnLevelWasLoaded", 0, true);
			op.isDone = true;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co) {
			while (true) {
				try {
					if (!co.routine.MoveNext()) break;
				} catch (Exception e) {
					Report(e);
					break;
				}
				object y = co.routine.Current;
				co.waitFor = y;
				co.waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				if (!(y is Coroutine inner && inner.done)) return;
			}
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine waiting in coroutines.Where(c => c.waitFor == co).ToList()) Advance(waiting);
		}
		static bool Ready(Coroutine co) {
			switch (co.waitFor) {
				case Coroutine inner: return inner.done;
				case WaitForSeconds _: return Time.time >= co.waitUntil;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > co.waitFrame;
			}
		}
		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToList()) {
				if (co.done || !coroutines.Contains(co)) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
				if (Ready(co)) Advance(co);
			}
		}
		#endregion

		#region messages
		/// <summary>Calls the named method of the target (private and inherited ones too) if it has one; a text argument
		/// (an animation event's) is read as the number the method takes.</summary>
		internal static bool Send(Object target, string name, object arg = null, bool hasArg = false) {
			MethodInfo[] found = FindMethods(target.GetType(), name);
			MethodInfo m = hasArg ? found.FirstOrDefault(x => x.GetParameters().Length == 1) ?? found.FirstOrDefault(x => x.GetParameters().Length == 0)
				: found.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return false;
			Type p = m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
			if (arg is string text && p != null && p.IsPrimitive) arg = Convert.ChangeType(text, p, System.Globalization.CultureInfo.InvariantCulture);
			try {
				m.Invoke(target, p != null ? new[] { arg } : null);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
			return true;
		}
		static MethodInfo[] FindMethods(Type type, string name) {
			var key = (type, name);
			if (methods.TryGetValue(key, out MethodInfo[] found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
				if (found.Length > 0) break;
			}
			return methods[key] = found;
		}
		internal static void Report(Exception e) {
			Errors.Add(e);
			Console.WriteLine("Exception: " + e);
		}
		#endregion
	}
}
