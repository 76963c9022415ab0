// Stand-in for Unity's Screen: a fixed landscape screen of 1280 x 720 at 300 dpi; settings are only kept.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		LandscapeLeft = 3,
		AutoRotation = 5
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 300f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = -2;
	}
}
