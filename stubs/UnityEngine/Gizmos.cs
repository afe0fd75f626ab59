// Stand-in for UnityEngine's Gizmos (plain stand-in of the engine: editor drawing does nothing).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
