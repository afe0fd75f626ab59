// Stand-in for UnityEngine enums that belong to no other stand-in file (plain stand-in of the engine).
namespace UnityEngine
{
	public enum FogMode
	{
		Linear,
		ExponentialSquared
	}
}
