// Stand-in for UnityEngine's Transform (plain stand-in of the engine: world pose = parent's world matrix * local TRS).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		// every GameObject makes its own Transform
		internal Transform()
		{
		}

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

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.localToWorldMatrix.inverse.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		// product of the local scales up to the root (exact without rotated non-uniform scale)
		Vector3 LossyScale()
		{
			Vector3 s = m_LocalScale;
			for (Transform t = m_Parent; t != null; t = t.m_Parent)
			{
				s = Vector3.Scale(s, t.m_LocalScale);
			}
			return s;
		}

		// Like Unity, the setter keeps the world position, rotation and scale. A GameObject put under a
		// prefab becomes part of the prefab, one put under a scene object becomes a scene object.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (ReferenceEquals(value, m_Parent))
				{
					return;
				}
				for (Transform t = value; t != null; t = t.m_Parent)
				{
					if (ReferenceEquals(t, this))
					{
						Debug.LogError("Can't parent " + name + " to its own child.");
						return;
					}
				}
				bool wasLive = gameObject.IsLive;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = LossyScale();
				if (m_Parent != null)
				{
					m_Parent.m_Children.Remove(this);
				}
				m_Parent = value;
				if (value != null)
				{
					value.m_Children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value != null ? value.LossyScale() : Vector3.one;
				m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				Host.ParentChanged(gameObject, wasLive);
			}
		}

		static float Divide(float a, float b)
		{
			return b != 0f ? a / b : a;
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			return localToWorldMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return localToWorldMatrix.inverse.MultiplyPoint3x4(position);
		}

		// turns forward toward the point, with up kept toward world up
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}
	}
}
