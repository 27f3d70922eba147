// Stand-in for the Unity engine (UnityEngine): Transform, the parent/child hierarchy with local and
// world pose (world = parent world * T*R*S), rotations, translations and child lookups. Not the real
// engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		// ---- local pose ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		// ---- world pose ----

		public Vector3 position
		{
			get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>Component-wise product of the scales up the chain (exact for axis-aligned rotations).</summary>
		public Vector3 lossyScale
		{
			get { return m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return m_Parent is null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_Parent is null ? point : m_Parent.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// ---- hierarchy ----

		/// <summary>Setting the parent keeps the world position, rotation and (approximately) scale.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParentKeepWorld(value); }
		}

		internal void SetParentKeepWorld(Transform newParent)
		{
			if (ReferenceEquals(newParent, m_Parent)) {
				return;
			}
			for (Transform t = newParent; !(t is null); t = t.m_Parent) {
				if (ReferenceEquals(t, this)) {
					Debug.LogError("Cannot make '" + name + "' a child of itself or of one of its children");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (!(m_Parent is null)) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = newParent;
			if (!(newParent is null)) {
				newParent.m_Children.Add(this);
			}
			position = worldPosition;
			rotation = worldRotation;
			m_LocalScale = newParent is null ? worldScale : Divide(worldScale, newParent.lossyScale);
			Engine.RefreshActivation(gameObject);
		}

		/// <summary>Takes the transform out of its parent's child list without touching its pose (for destruction).</summary>
		internal void DetachRaw()
		{
			if (!(m_Parent is null)) {
				m_Parent.m_Children.Remove(this);
				m_Parent = null;
			}
		}

		public Transform root
		{
			get {
				Transform t = this;
				while (!(t.m_Parent is null)) {
					t = t.m_Parent;
				}
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws ArgumentOutOfRangeException from the list here, where
			// Unity throws a UnityException ("Transform child out of bounds").
			return m_Children[index];
		}

		/// <summary>A direct child by name; "a/b" walks down a path of names.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform child in current.m_Children) {
					if (child.name == part) {
						found = child;
						break;
					}
				}
				if (found is null) {
					return null;
				}
				current = found;
			}
			return current;
		}

		/// <summary>Old name of Find.</summary>
		public Transform FindChild(string name)
		{
			return Find(name);
		}

		/// <summary>Enumerates a snapshot of the direct children.</summary>
		public IEnumerator GetEnumerator()
		{
			// Unity's own enumerator reads children by index as it advances, so changes to the
			// child list during a loop show up there but not in this stub's copied array.
			return m_Children.ToArray().GetEnumerator();
		}

		// ---- movement ----

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
		}

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position = position + (relativeTo != null ? relativeTo.TransformDirection(translation) : translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Translate(float x, float y, float z, Transform relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) {
				m_LocalRotation = m_LocalRotation * q;
			}
			else {
				rotation = q * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		/// <summary>Turns by angle degrees around axis, a local axis for Space.Self or a world axis for Space.World.</summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
			rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
		}

		/// <summary>Turns the transform by angle degrees around the world axis through point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			if (target != null) {
				LookAt(target.position, Vector3.up);
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 forward = worldPosition - position;
			if (forward.sqrMagnitude < 1e-10f) {
				return;
			}
			rotation = Quaternion.LookRotation(forward, worldUp);
		}
	}
}
