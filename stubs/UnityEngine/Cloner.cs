// Stand-in for the Unity engine: what Object.Instantiate does (copy of a game object tree with its components' serialized fields),
// and the values Unity gives the serialized fields of a new script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Copies the game object (or the component's game object) with its children and components, then wakes the copy.
		/// Script fields are copied as Unity serializes them (public or [SerializeField]); references into the copied tree
		/// point at the copy; the other fields keep the new instance's initializers.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = original.CloneAsset();
				if (copy is ScriptableObject) Host.Track(copy);
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, map, pairs);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map, IsEngine(p.Key.GetType()));
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.inScene = true;
				Host.Register(t.gameObject);
			}
			Host.ActivationChanged(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
			go.SetActiveFlag(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map, pairs).transform.SetParentRaw(go.transform);
			return go;
		}

		/// <summary>Engine state holders copy all their fields; scripts and their [Serializable] classes copy their serialized ones.</summary>
		static void CopyFields(object source, object target, Dictionary<object, object> map, bool engine) {
			for (Type t = source.GetType(); t != typeof(object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (engine || IsSerialized(f)) f.SetValue(target, Copy(f.GetValue(source), map, engine));
		}
		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		internal static bool IsSerialized(FieldInfo f) {
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
		}
		static bool IsSerializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType && IsEngine(t)) return true;
			return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object Copy(object value, Dictionary<object, object> map, bool engine) {
			if (value == null || value is string || value is Delegate || value is Type) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && IsEngine(t))) return value;
			if (map.TryGetValue(value, out object done)) return done;
			if (value is Array array) {
				Array a = (Array)array.Clone();
				map[value] = a;
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) a.SetValue(Copy(array.GetValue(i), map, engine), i);
				return a;
			}
			if (value is IList list && t.IsGenericType) {
				var l = (IList)Activator.CreateInstance(t);
				map[value] = l;
				foreach (object item in list) l.Add(Copy(item, map, engine));
				return l;
			}
			if (value is IDictionary dict) {
				var d = (IDictionary)Activator.CreateInstance(t);
				map[value] = d;
				foreach (DictionaryEntry e in dict) d[e.Key] = Copy(e.Value, map, engine);
				return d;
			}
			if ((t.Namespace ?? "").StartsWith("System")) return value;
			object copy = engine ? memberwiseClone.Invoke(value, null) : New(t);
			map[value] = copy;
			CopyFields(value, copy, map, engine);
			return copy;
		}

		/// <summary>
		/// Gives a new script's (or [Serializable] object's) serialized fields that are null the value Unity gives them:
		/// "" for a string, an empty array or list, a new [Serializable] object filled likewise (to Unity's depth limit of 7).
		/// References to engine objects stay null.
		/// </summary>
		internal static void Fill(object target, int depth = 0) {
			for (Type t = target.GetType(); depth < 7 && t != typeof(object) && !IsEngine(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields)) {
					Type ft = f.FieldType;
					if (f.GetValue(target) != null || !IsSerialized(f) || typeof(Object).IsAssignableFrom(ft)) continue;
					object value = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
					if (!(value is string) && !(value is IList)) Fill(value, depth + 1);
					f.SetValue(target, value);
				}
		}

		/// <summary>A new object of the type by its parameterless constructor (private ones too), else one with no constructor run.</summary>
		internal static object New(Type t) {
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
