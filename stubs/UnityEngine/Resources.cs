// Stand-in for the Unity engine: Resources.Load from JSON asset descriptions (format: README.md / the host contract),
// TextAsset, AssetBundle (a JSON list of such assets), AssetBundleCreateRequest, WWW (file URLs only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Reads Resources/&lt;path&gt;.json (or a .bytes/.txt file as a TextAsset); null when there is none.</summary>
		public static Object Load(string path) {
			if (cache.TryGetValue(path, out Object cached) && cached) return cached;
			string file = Path.Combine(Host.ResourcesPath, path);
			Object result = null;
			if (File.Exists(file + ".json")) {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
					result = FromJson(doc.RootElement, Path.GetFileName(path));
			} else {
				string raw = new[] { ".bytes", ".txt" }.Select(x => file + x).FirstOrDefault(File.Exists);
				if (raw != null) result = new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(raw) };
			}
			if (result != null) cache[path] = result;
			return result;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		internal static void ClearCache() {
			foreach (Object o in cache.Values) if (o) Host.DestroyNow(o);
			cache.Clear();
		}

		/// <summary>An asset from its JSON description: a prefab (out of the scene), a ScriptableObject, or a placeholder of an engine type.</summary>
		internal static Object FromJson(JsonElement e, string name) {
			if (e.TryGetProperty("name", out JsonElement n)) name = n.GetString();
			string asset = e.TryGetProperty("asset", out JsonElement a) ? a.GetString() : "GameObject";
			if (asset == "GameObject") {
				var fixups = new List<Action<GameObject>>();
				GameObject root = BuildObject(e, name, fixups);
				foreach (Action<GameObject> fix in fixups) fix(root);
				return root;
			}
			if (asset == "ScriptableObject") {
				var so = (Object)Activator.CreateInstance(FindType(e.GetProperty("type").GetString()), true);
				so.name = name;
				Cloner.Fill(so);
				if (e.TryGetProperty("fields", out JsonElement f)) SetMembers(so, f, null);
				Host.Send(so, "Awake");
				Host.Send(so, "OnEnable");
				return so;
			}
			var placeholder = (Object)Activator.CreateInstance(FindType(asset), true);
			placeholder.name = name;
			foreach (JsonProperty p in e.EnumerateObject())
				if (p.Name != "asset" && p.Name != "name") SetMember(placeholder, p.Name, p.Value, null);
			return placeholder;
		}

		static GameObject BuildObject(JsonElement e, string name, List<Action<GameObject>> fixups) {
			var go = new GameObject(name, false);
			if (e.TryGetProperty("tag", out JsonElement v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("active", out v)) go.SetActiveFlag(v.GetBoolean());
			if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("euler", out v)) go.transform.localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null));
			if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray()) {
					Type type = FindType(c.GetProperty("type").GetString());
					Component component = type == typeof(Transform) ? go.transform : (Component)Activator.CreateInstance(type, true);
					Cloner.Fill(component);
					if (component != go.transform) go.Attach(component);
					if (c.TryGetProperty("fields", out JsonElement fields)) {
						JsonElement f = fields.Clone();
						fixups.Add(root => SetMembers(component, f, root));
					}
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
					BuildObject(child, child.GetProperty("name").GetString(), fixups).transform.SetParentRaw(go.transform);
			return go;
		}

		static void SetMembers(object target, JsonElement fields, GameObject root) {
			foreach (JsonProperty p in fields.EnumerateObject()) SetMember(target, p.Name, p.Value, root);
		}
		/// <summary>Sets a field (any visibility, base classes included) or else a settable property.</summary>
		static void SetMember(object target, string name, JsonElement value, GameObject root) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, Members);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(name, Members);
				if (p != null && p.GetSetMethod(true) != null) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
			}
			Console.WriteLine("Resources: " + target.GetType().Name + " has no member " + name);
		}

		static object Convert(JsonElement v, Type t, GameObject root) {
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out JsonElement path)) {
				Transform found = root.transform.Find(path.GetString());
				if (found == null) throw new InvalidDataException("prefab " + root.name + " has no " + path.GetString());
				if (v.TryGetProperty("type", out JsonElement type)) return found.GetComponent(FindType(type.GetString()));
				return ObjectOf(found.gameObject, t);
			}
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("load", out JsonElement load)) {
				Object loaded = Load(load.GetString());
				return loaded is GameObject go ? ObjectOf(go, t) : loaded;
			}
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDecimal(), t);
			if (t.IsArray) {
				JsonElement[] items = v.EnumerateArray().ToArray();
				Array array = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], t.GetElementType(), root), i);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], root));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array) {
				// Vector2/3/4, Quaternion, Color, Rect...: the constructor taking that many floats.
				object[] floats = v.EnumerateArray().Select(x => (object)x.GetSingle()).ToArray();
				ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == floats.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
				if (ctor == null) throw new InvalidDataException("no " + t.Name + " from " + floats.Length + " numbers");
				return ctor.Invoke(floats);
			}
			object obj = Cloner.New(t);
			Cloner.Fill(obj);
			SetMembers(obj, v, root);
			return obj;
		}
		/// <summary>The game object itself, or its component of the field's type.</summary>
		static object ObjectOf(GameObject go, Type t) {
			if (t == typeof(Transform)) return go.transform;
			return typeof(Component).IsAssignableFrom(t) || t.IsInterface ? go.GetComponent(t) : go;
		}

		/// <summary>A type by its Unity or game name (engine types, then every loaded assembly and the ones they reference).</summary>
		internal static Type FindType(string name) {
			if (types.TryGetValue(name, out Type found)) return found;
			found = typeof(Object).Assembly.GetType("UnityEngine." + name);
			for (int pass = 0; found == null && pass < 2; pass++) {
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				found = assemblies.Select(asm => asm.GetType(name)).FirstOrDefault(x => x != null);
				if (found == null && pass == 0)
					foreach (AssemblyName r in assemblies.SelectMany(asm => asm.GetReferencedAssemblies()).ToList())
						try { Assembly.Load(r); } catch (Exception) { }
			}
			if (found == null) throw new InvalidDataException("unknown type " + name);
			return types[name] = found;
		}
	}

	public class TextAsset : Object {
		public byte[] bytes { get; internal set; } = new byte[0];
		/// <summary>The bytes as UTF-8 text.</summary>
		public string text { get { return Encoding.UTF8.GetString(bytes); } internal set { bytes = Encoding.UTF8.GetBytes(value); } }
	}

	/// <summary>A bundle's bytes are JSON: one asset description as Resources reads it, or an array of them (the first is the main asset).</summary>
	public class AssetBundle : Object {
		Object[] assets;
		public Object mainAsset { get { return assets.FirstOrDefault(); } }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) {
			// The request is already done when it returns, with the bundle built from the bytes
			// during this call; in Unity, CreateFromMemory finishes asynchronously and the bundle
			// is ready only once isDone turns true on a later frame.
			return new AssetBundleCreateRequest { assetBundle = FromBytes(binary), isDone = true };
		}
		internal static AssetBundle FromBytes(byte[] data) {
			using (JsonDocument doc = JsonDocument.Parse(data)) {
				JsonElement e = doc.RootElement;
				JsonElement[] items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().ToArray() : new[] { e };
				return new AssetBundle { assets = items.Select((x, i) => Resources.FromJson(x, "asset" + i)).ToArray() };
			}
		}
		public Object[] LoadAll() { return assets.ToArray(); }
		/// <summary>Frees the bundle; with true the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects) foreach (Object o in assets) DestroyImmediate(o);
			destroyed = true;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation {
		public AssetBundle assetBundle { get; internal set; }
	}

	/// <summary>Reads a local file ("file://" URL or plain path) at once; error is set when it cannot.</summary>
	public sealed class WWW : IDisposable {
		readonly byte[] data;
		AssetBundle bundle;
		public WWW(string url) {
			try { data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url); } catch (Exception e) { error = e.Message; }
		}
		public string error { get; private set; }
		public AssetBundle assetBundle { get { return data == null ? null : bundle ?? (bundle = AssetBundle.FromBytes(data)); } }
		/// <summary>
		/// Dispose does nothing here, unlike Unity, where disposing a WWW aborts a request still in
		/// progress.
		/// </summary>
		public void Dispose() { }
	}
}
