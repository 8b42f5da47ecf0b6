// Stand-in for the Unity engine's Transform: the hierarchy and its position/rotation/scale math.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		protected Transform() { }

		// ---- hierarchy ----
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			if (p != null && p.gameObject.m_InScene != gameObject.m_InScene) EngineHost.SetInScene(gameObject, p.gameObject.m_InScene);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineHost.RefreshTree(gameObject);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException, where Unity throws
		/// a UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		// Relative path "a/b"; inactive children are found too.
		public Transform Find(string name) { return Find(this, name.Split('/'), 0); }
		public Transform FindChild(string name) { return Find(name); }
		static Transform Find(Transform t, string[] parts, int i)
		{
			if (i == parts.Length) return t;
			foreach (Transform c in t.m_Children)
			{
				if (c.gameObject.name != parts[i]) continue;
				Transform r = Find(c, parts, i + 1);
				if (r != null) return r;
			}
			return null;
		}

		// ---- local values ----
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		// ---- world values ----
		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation, so under a rotated parent with
		/// non-uniform scale this can differ from Unity's lossyScale, which takes the rotation into
		/// account.
		/// </summary>
		public Vector3 lossyScale { get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent != null ? m_Parent.TransformPoint(v) : v;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		// ---- motion ----
		// Turns about an axis of its own (local) space.
		public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }
		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
