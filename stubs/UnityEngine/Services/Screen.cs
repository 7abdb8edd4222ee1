// Stand-in for Unity's Screen, QualitySettings and SystemInfo: a 720x1280 portrait phone with an Adreno 330 GPU.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset() { SetResolution(720, 1280, true); }
	}

	public static class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName { get { return "Adreno (TM) 330"; } }
	}
}
