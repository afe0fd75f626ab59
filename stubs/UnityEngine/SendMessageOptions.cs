// Stand-in for UnityEngine's SendMessageOptions (plain stand-in of the engine).
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
