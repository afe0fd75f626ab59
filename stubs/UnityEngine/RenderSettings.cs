// Stand-in for UnityEngine's RenderSettings (plain stand-in of the engine: values kept, nothing drawn).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		// nothing is drawn, so the fog needs no defaults: the game sets what it uses
		public static FogMode fogMode { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color fogColor { get; set; }
	}
}
