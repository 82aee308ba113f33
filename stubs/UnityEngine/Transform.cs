// Stand-in for the Unity engine: Transform (hierarchy, local and world position/rotation/scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value.Normalized(); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		/// <summary>
		/// lossyScale is internal here, whereas Unity makes it public.
		/// </summary>
		internal Vector3 lossyScale { get { return parent == null ? localScl : Vector3.Scale(parent.lossyScale, localScl); } }

		public Vector3 position {
			// The world position applies the product of all ancestors' scales along the parent's
			// axes. Unity applies each ancestor's scale in that ancestor's own axes, so the two
			// agree only when the scales are uniform or the rotations line up.
			get { return parent == null ? localPos : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPos); }
			set { localPos = parent == null ? value : Div(Inverse(parent.rotation) * (value - parent.position), parent.lossyScale); }
		}
		public Quaternion rotation {
			get { return parent == null ? localRot : parent.rotation * localRot; }
			set { localRot = parent == null ? value.Normalized() : Inverse(parent.rotation) * value.Normalized(); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		/// <summary>Moves by the translation given in local axes (Space.Self).</summary>
		public void Translate(Vector3 translation) { position = position + rotation * translation; }

		/// <summary>Setting the parent keeps the world position, rotation and scale, as Unity does.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				if (ReferenceEquals(value, parentTransform)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				SetParentRaw(value);
				position = p;
				rotation = r;
				localScl = parent == null ? s : Div(s, parent.lossyScale);
				if (wasActive != gameObject.activeInHierarchy) Host.ActivationChanged(gameObject);
			}
		}
		/// <summary>Links into the hierarchy keeping the local values (prefab building, cloning, unload).</summary>
		internal void SetParentRaw(Transform value) {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}
		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>A descendant by path of child names ("a/b/c", ".." for the parent); inactive ones are found too.</summary>
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) continue;
				t = part == ".." ? t.parent : t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	}
}
