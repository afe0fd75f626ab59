// Stand-in for UnityEngine's Object (plain stand-in of the engine: destroyed objects equal null, Instantiate clones like Unity's serializer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		public override string ToString()
		{
			// for the log: the kind of object and its name
			return GetType().Name + " '" + name + "'" + (IsDead(this) ? ", destroyed" : "");
		}

		// Like Unity: a destroyed object compares equal to null and converts to false.
		static bool IsDead(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xDead = IsDead(x);
			bool yDead = IsDead(y);
			if (xDead || yDead)
			{
				return xDead && yDead;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsDead(exists);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		// Destroyed at the end of the frame, see Host.Step.
		public static void Destroy(Object obj)
		{
			Host.ScheduleDestroy(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			if (IsDead(original))
			{
				throw new ArgumentException("Instantiate needs an object to copy, and got null or a destroyed one.");
			}
			return Cloner.Clone(original);
		}

		// Scene objects only (no prefabs, no assets): active GameObjects and the components on them.
		// The array's element type is 'type', so it can be cast to e.g. Dialog[].
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Host.FindObjects(type, false);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Host.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		// There is only one scene, so nothing is ever unloaded.
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	// Instantiate's copy, following Unity's serialization rules: a new object is made with its
	// constructor (field initializers run), then public and [SerializeField] instance fields of
	// serializable types are copied; arrays, List<T> and [Serializable] classes are copied deeply,
	// UnityEngine helper classes (GUIStyle, ...) with all their fields; references to objects inside
	// the cloned hierarchy point into the clone, other Object references (assets) are shared.
	static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Clone(Object original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject;
			if (original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source == null)
			{
				return CloneAsset(original, map);
			}

			GameObject root = CreateTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			root.transform.m_LocalPosition = source.transform.position;
			root.transform.m_LocalRotation = source.transform.rotation;
			Host.AddToScene(root);
			if (root.IsLive)
			{
				Host.Activate(root);
			}
			return map[original];
		}

		static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, false);
			clone.m_Active = source.m_Active;
			clone.tag = source.tag;
			map[source] = clone;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					Transform t = (Transform)c;
					clone.transform.m_LocalPosition = t.m_LocalPosition;
					clone.transform.m_LocalRotation = t.m_LocalRotation;
					clone.transform.m_LocalScale = t.m_LocalScale;
					map[c] = clone.transform;
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = clone;
				if (c is Behaviour)
				{
					((Behaviour)cc).m_Enabled = ((Behaviour)c).m_Enabled;
				}
				clone.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childClone = CreateTree(child.gameObject, map);
				childClone.transform.m_Parent = clone.transform;
				clone.transform.m_Children.Add(childClone.transform);
			}
			return clone;
		}

		static Object CloneAsset(Object original, Dictionary<Object, Object> map)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			map[original] = copy;
			CopyFields(original, copy, map, 0);
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject)
			{
				Host.Send(copy, "Awake");
				Host.Send(copy, "OnEnable");
			}
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			bool allFields = IsEngineHelper(source.GetType());
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (allFields || IsSerialized(f))
					{
						f.SetValue(target, CloneValue(f.GetValue(source), map, depth + 1));
					}
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			}
			if (IsList(t))
			{
				return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			}
			if (t.IsValueType && t.Namespace == "UnityEngine")
			{
				return true;
			}
			return IsEngineHelper(t) || IsCustomSerializable(t);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		// plain classes of the engine stand-in (GUIStyle, RectOffset, GUIContent, ...)
		static bool IsEngineHelper(Type t)
		{
			return t.IsClass && t.Assembly == typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsCustomSerializable(Type t)
		{
			return t.IsSerializable && !t.IsGenericType && !t.IsAbstract && !t.IsInterface
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the clone here, while Unity's serializer gives the clone
			// a new empty array or list, or a new instance of a [Serializable] class, in place of
			// null.
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > MaxDepth)
			{
				return value;
			}
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CloneValue(source.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					copy.Add(CloneValue(item, map, depth + 1));
				}
				return copy;
			}
			if (t.IsValueType)
			{
				if (t.Namespace == "UnityEngine")
				{
					return value;
				}
				// value is a fresh box already: deep-copy its serializable members in place
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (IsSerialized(f))
					{
						f.SetValue(value, CloneValue(f.GetValue(value), map, depth + 1));
					}
				}
				return value;
			}
			if (IsEngineHelper(t))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, copy, map, depth);
				return copy;
			}
			if (IsCustomSerializable(t))
			{
				bool hasDefaultCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
				object copy = hasDefaultCtor ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, copy, map, depth);
				return copy;
			}
			return value;
		}
	}
}
