// Stand-in for the Unity engine: renderers, materials, textures, meshes, cameras, lights, particles and text as state holders.
// Nothing is drawn; the camera projects points by its matrices.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
		public int width;
		public int height;
	}

	public class Texture2D : Texture {
	}

	public class RenderTexture : Texture {
	}

	public class MovieTexture : Texture {
		public bool loop;
		/// <summary>Nothing is shown: the movie has no frames here.</summary>
		public void Play() { }
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		/// <summary>The renderer's own copy, named as Unity names it.</summary>
		internal Material Instance() {
			Material copy = new Material();
			copy.name = name + " (Instance)";
			copy.colors = new Dictionary<string, Color>(colors);
			copy.textures = new Dictionary<string, Texture>(textures);
			return copy;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture {
			get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { SetTexture("_MainTex", value); }
		}
		/// <summary>A colour never set reads white, the default of the usual shaders.</summary>
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		/// <summary>No shader reads it: nothing is drawn.</summary>
		public void SetFloat(string propertyName, float value) { }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public class Mesh : Object {
		public Bounds bounds;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		/// <summary>The shared materials as a prefab lists them (Unity's serialized name).</summary>
		Material[] m_Materials = new Material[0];
		/// <summary>The instance id of the renderer that made the copies in m_Materials (a clone makes its own).</summary>
		int instancedBy;

		/// <summary>The renderer's own copies of its materials, made on first use; a renderer with none gets a blank one.</summary>
		public Material[] materials {
			get {
				if (instancedBy != GetInstanceID()) {
					if (m_Materials.Length == 0) m_Materials = new Material[] { new Material { name = "Default-Material" } };
					Material[] copies = new Material[m_Materials.Length];
					for (int i = 0; i < copies.Length; i++) copies[i] = m_Materials[i] ? m_Materials[i].Instance() : null;
					m_Materials = copies;
					instancedBy = GetInstanceID();
				}
				return m_Materials;
			}
			set { m_Materials = value ?? new Material[0]; instancedBy = GetInstanceID(); }
		}
		public Material material {
			get { return materials[0]; }
			set {
				Material[] current = materials;
				current[0] = value;
			}
		}

		/// <summary>The world-space box around what is drawn: the mesh's box, or a point at the pivot.</summary>
		public Bounds bounds { get { return LocalBounds().Transformed(transform.localToWorldMatrix); } }
		internal virtual Bounds LocalBounds() {
			MeshFilter filter = GetComponent<MeshFilter>();
			return filter && filter.mesh ? filter.mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class Sprite : Object {
		internal Rect m_Rect;
		internal Vector2 pivot;
		internal float pixelsPerUnit = 100f;
		public Rect rect { get { return m_Rect; } }
		/// <summary>A sprite of the texture's area rect; pivot is relative (0..1) to that area.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits = 100f) {
			return new Sprite { m_Rect = rect, pivot = pivot, pixelsPerUnit = pixelsToUnits, name = texture ? texture.name : string.Empty };
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		internal override Bounds LocalBounds() {
			if (!sprite) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3 size = new Vector3(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit, 0f);
			Vector3 center = new Vector3((0.5f - sprite.pivot.x) * size.x, (0.5f - sprite.pivot.y) * size.y, 0f);
			return new Bounds(center, size);
		}
	}

	public class GUITexture : Behaviour {
		public Texture texture;
	}

	public static class GUI {
		/// <summary>Draws nothing: the stand-in has no screen.</summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class Light : Behaviour {
		public Color color = Color.white;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		/// <summary>Set by a prefab's fields; a camera is perspective by default.</summary>
		bool orthographic = false;
		const float NearClipPlane = 0.3f, FarClipPlane = 1000f;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
					if (camera.enabled && camera.gameObject.CompareTag("MainCamera")) return camera;
				return null;
			}
		}
		int TargetWidth { get { return targetTexture ? targetTexture.width : Screen.width; } }
		int TargetHeight { get { return targetTexture ? targetTexture.height : Screen.height; } }
		public int pixelWidth { get { return (int)(rect.width * TargetWidth); } }
		public int pixelHeight { get { return (int)(rect.height * TargetHeight); } }

		/// <summary>Screen pixels of a world point (origin bottom-left); z is its distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Matrix4x4.Inverse(Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, 1f))).MultiplyPoint(position);
			float w = pixelWidth, h = pixelHeight, aspect = w / h;
			Matrix4x4 projection = orthographic
				? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, NearClipPlane, FarClipPlane)
				: Matrix4x4.Perspective(fieldOfView, aspect, NearClipPlane, FarClipPlane);
			Vector3 ndc = projection.MultiplyPoint(new Vector3(local.x, local.y, -local.z));
			return new Vector3(rect.x * TargetWidth + (ndc.x + 1f) * 0.5f * w, rect.y * TargetHeight + (ndc.y + 1f) * 0.5f * h, local.z);
		}
	}

	public class ParticleSystem : Component {
		public float duration = 5f;
		public bool enableEmission = true;
		bool loop = true;
		bool playing, paused, started;
		float time;

		public bool isPlaying { get { Begin(); return playing; } }
		/// <summary>A system plays on its own from its first frame (Unity's playOnAwake).</summary>
		void Begin() {
			if (started) return;
			started = true;
			playing = true;
		}
		/// <summary>Starts, or goes on after Simulate paused it.</summary>
		public void Play(bool withChildren = true) {
			started = true;
			if (!playing && !paused) time = 0f;
			playing = true;
			paused = false;
		}
		public void Stop(bool withChildren = true) {
			started = true;
			playing = paused = false;
			time = 0f;
		}
		/// <summary>Moves the time on by t and pauses there.</summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true) {
			started = true;
			if (restart) time = 0f;
			time += t;
			playing = false;
			paused = true;
		}
		/// <summary>Alive while it plays or is paused: no particle outlives the emission here.</summary>
		public bool IsAlive(bool withChildren = true) { Begin(); return playing || paused; }
		internal override void EngineUpdate(float deltaTime) {
			Begin();
			if (!playing) return;
			time += deltaTime;
			if (!loop && time >= duration) { playing = false; time = 0f; }
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Font : Object {
	}

	public class TextMesh : Component {
		public string text = string.Empty;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public Font font;
	}
}
