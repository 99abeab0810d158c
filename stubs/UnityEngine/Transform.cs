// Stand-in for Unity's Transform (UnityEngine): parent and children, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[System.NonSerialized] internal Transform parentTransform;
		[System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.ToWorld(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.ToLocal(value); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Private here, while Unity's lossyScale is a public read-only property.
		/// </summary>
		Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// A point of this transform's space in world space, and back.
		internal Vector3 ToWorld(Vector3 p)
		{
			Vector3 q = localRot * Vector3.Scale(localScl, p) + localPos;
			return parentTransform == null ? q : parentTransform.ToWorld(q);
		}
		internal Vector3 ToLocal(Vector3 p)
		{
			Vector3 q = (parentTransform == null ? p : parentTransform.ToLocal(p)) - localPos;
			q = Quaternion.Inverse(localRot) * q;
			return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Transform p = value == null ? null : value;
				if (ReferenceEquals(p, parentTransform)) return;
				for (Transform t = p; t != null; t = t.parentTransform)
					if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = p;
				if (p != null) p.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (wasActive != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
			}
		}
		// Used by Instantiate and scene loading: no world-value keeping.
		internal void SetParentRaw(Transform p)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public void DetachChildren()
		{
			foreach (Transform c in new List<Transform>(children)) c.parent = null;
		}

		// A direct child by name, or a path "a/b/c".
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		// Unity's old RotateAroundLocal: the angle is in radians.
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRot = localRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}
	}
}
