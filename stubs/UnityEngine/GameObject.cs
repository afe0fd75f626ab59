// Stand-in for UnityEngine's GameObject (plain stand-in of the engine; scene bookkeeping in Host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_InScene;
		readonly Transform m_Transform;
		string m_Tag = "Untagged";

		// A new GameObject is an active scene object.
		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			if (inScene)
			{
				Host.AddToScene(this);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here, while Unity throws when the tag is not defined in the
			// project's tags.
			set { m_Tag = value; }
		}

		public bool activeSelf
		{
			get { return m_Active; }
		}

		public bool activeInHierarchy
		{
			get { return m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}

		// gets messages: in the scene (not a prefab), not destroyed, active in hierarchy
		internal bool IsLive
		{
			get { return m_InScene && !m_Destroyed && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (m_Active == value)
			{
				return;
			}
			bool wasLive = IsLive;
			m_Active = value;
			Host.LiveStateChanged(this, wasLive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Adds the [RequireComponent] types first; Awake and OnEnable run at once on a live GameObject.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(rc.required) == null)
				{
					AddComponent(rc.required);
				}
			}
			if (componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: " + name + " has its Transform from the start and gets no second one.");
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			components.Add(c);
			if (IsLive && c is MonoBehaviour)
			{
				Host.AwakeAndEnable((MonoBehaviour)c);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
				{
					found.Add((T)c);
				}
			}
			return found.ToArray();
		}

		// depth first, only on GameObjects active in the hierarchy (like Unity 4)
		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(found, false, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(found, false, false);
			return found.ToArray();
		}

		internal bool CollectInChildren<T>(List<T> found, bool includeInactive, bool firstOnly) where T : Component
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return false;
			}
			foreach (Component c in components)
			{
				if (c is T)
				{
					found.Add((T)c);
					if (firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				if (child.gameObject.CollectInChildren(found, includeInactive, firstOnly) && firstOnly)
				{
					return true;
				}
			}
			return false;
		}

		// Calls the method on every MonoBehaviour of this GameObject that has it (any visibility, also
		// inherited, enabled or not); an inactive GameObject receives nothing.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (IsLive)
			{
				foreach (Component c in components.ToArray())
				{
					if (c is MonoBehaviour && !c.m_Destroyed)
					{
						received |= Host.SendMessage((MonoBehaviour)c, methodName, value);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage: no behaviour on " + name + " has a method " + methodName + ".");
			}
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		// the first active scene GameObject with this name
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.LiveObjects())
			{
				// Names are compared whole, so a path such as "a/b" matches nothing here, while
				// Unity's Find reads a '/' as a path through the hierarchy.
				if (go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Host.LiveObjects())
			{
				// An undefined tag just matches nothing and gives null here, while Unity throws a
				// UnityException for a tag that is not defined.
				if (go.tag == tag)
				{
					return go;
				}
			}
			return null;
		}
	}
}
