// Stand-in for the Unity engine: UnityEngine.Object (null semantics of destroyed objects, Destroy, Instantiate, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int lastId;
		int instanceId = ++lastId;
		string objectName = "";
		/// <summary>Set when the object is destroyed: from then on it equals null.</summary>
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>Destroys the object at the end of the frame, or t seconds (scaled time) later.</summary>
		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }

		/// <summary>Keeps the object across level loads (a kept child is moved to the root when its scene unloads).</summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.keepOnLoad = true;
		}

		/// <summary>A copy of an asset that is not a game object or component (a new identity, "(Clone)" name).</summary>
		internal Object CloneAsset() {
			var copy = (Object)MemberwiseClone();
			copy.instanceId = ++lastId;
			copy.objectName = objectName + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

		/// <summary>Live objects of the given type: ScriptableObjects made at run time, active game objects and their components (no assets).</summary>
		internal static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			found.AddRange(Host.LooseObjects().Where(type.IsInstanceOfType));
			foreach (GameObject go in Host.SceneObjects())
				if (!go.destroyed && go.activeInHierarchy) {
					if (type.IsInstanceOfType(go)) found.Add(go);
					foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			return found.ToArray();
		}
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			T so = (T)Activator.CreateInstance(typeof(T), true);
			Cloner.Fill(so);
			Host.Track(so);
			Host.Send(so, "Awake");
			Host.Send(so, "OnEnable");
			return so;
		}
	}

	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
