// Stand-in for the Unity engine: GameObject (components, activation, tags, layers, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		/// <summary>False for prefab templates (Resources, asset bundles): they get no messages until instantiated.</summary>
		internal bool inScene;
		internal bool keepOnLoad;
		bool active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			this.inScene = inScene;
			if (inScene) Host.Register(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		/// <summary>
		/// A tag that is not defined just compares unequal in this stub, unlike Unity, which throws
		/// for it.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Host.ActivationChanged(this);
		}
		/// <summary>Sets the flag without messages (prefab building and cloning).</summary>
		internal void SetActiveFlag(bool value) { active = value; }

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.Fill(c);
			Attach(c);
			if (inScene) Host.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>Depth first, this object first; inactive objects are skipped unless asked for.</summary>
		internal IEnumerable<Component> ComponentsInChildren(bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (Component c in components.ToArray()) yield return c;
			foreach (Transform child in transform.children.ToArray())
				foreach (Component c in child.gameObject.ComponentsInChildren(includeInactive)) yield return c;
		}
		public Component GetComponentInChildren(Type type) { return ComponentsInChildren(false).FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponentInChildren<T>() { return ComponentsInChildren(false).OfType<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return ComponentsInChildren(includeInactive).OfType<T>().ToArray(); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		/// <summary>An active object by name, or by path ("/Root/Child" from a root object, "A/B" below any object named A).</summary>
		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Host.SceneObjects()) {
				if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.transform.parent != null)) continue;
				Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			return Host.SceneObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}
	}
}
