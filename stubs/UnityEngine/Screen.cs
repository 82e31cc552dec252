// Stand-in for Unity's engine type Screen: a portrait phone screen, 720 x 1280 pixels unless the host sets
// another size with SetResolution.
namespace UnityEngine
{
	public static class Screen
	{
		static int screenWidth = 720;
		static int screenHeight = 1280;

		public static int width { get { return screenWidth; } }

		public static int height { get { return screenHeight; } }

		public static float dpi { get { return 320f; } }

		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
			fullScreen = fullscreen;
		}
	}
}
