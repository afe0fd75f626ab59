// Stand-in for UnityEngine's Component and Behaviour (plain stand-in of the engine).
using System;

namespace UnityEngine
{
	// Made by GameObject.AddComponent with its public parameterless constructor.
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject != null ? m_GameObject.transform : null; }
		}

		// a component's name is its GameObject's name
		internal override string GetName()
		{
			return m_GameObject != null ? m_GameObject.name : base.GetName();
		}

		internal override void SetName(string value)
		{
			if (m_GameObject != null)
			{
				m_GameObject.name = value;
			}
			else
			{
				base.SetName(value);
			}
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}
	}

	// Toggling enabled on a MonoBehaviour of a live GameObject calls OnEnable / OnDisable.
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (this is MonoBehaviour)
				{
					Host.UpdateEnabledState((MonoBehaviour)this);
				}
			}
		}
	}
}
