// Stand-in for UnityEngine's Screen (size set by the host; no display).
namespace UnityEngine
{
	public static class Screen
	{
		private static int screenWidth = 1024;
		private static int screenHeight = 768;

		public static int width
		{
			get { return screenWidth; }
		}

		public static int height
		{
			get { return screenHeight; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
		}
	}
}
