// Stand-in for UnityEngine's ScriptableObject (plain stand-in of the engine).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		// Awake and OnEnable run on creation when the class defines them.
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Host.Send(so, "Awake");
			Host.Send(so, "OnEnable");
			return so;
		}
	}
}
