// Stand-in for UnityEngine's RenderSettings (plain stand-in of the engine: values kept, nothing drawn).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color fogColor { get; set; }
	}
}
