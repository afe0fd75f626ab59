// Stand-in for UnityEngine's script attributes (plain stand-in of the engine; no editor).
using System;

namespace UnityEngine
{
	// Serializes a private field: Instantiate copies it like a public one.
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute
	{
	}

	// GameObject.AddComponent adds the required components first when they are missing.
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type required;

		public RequireComponent(Type requiredComponent)
		{
			required = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
