// Stand-in for the Unity engine (UnityEngine): Screen and Cursor: a fixed display of 1920x1080 that SetResolution changes, values held.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }

		public int height { get; set; }

		public int refreshRate { get; set; }

		internal Resolution(int width, int height, int refreshRate)
		{
			this.width = width;
			this.height = height;
			this.refreshRate = refreshRate;
		}
	}

	public static class Screen
	{
		static readonly Resolution[] s_Resolutions =
		{
			new Resolution(1280, 720, 60),
			new Resolution(1280, 1024, 60),
			new Resolution(1366, 768, 60),
			new Resolution(1600, 900, 60),
			new Resolution(1920, 1080, 60)
		};

		public static int width { get; private set; } = 1920;

		public static int height { get; private set; } = 1080;

		public static bool fullScreen { get; set; } = true;

		// The modes the display supports, smallest first.
		public static Resolution[] resolutions
		{
			get { return (Resolution[])s_Resolutions.Clone(); }
		}

		// The display's own mode, whatever the window's size.
		public static Resolution currentResolution
		{
			get { return s_Resolutions[s_Resolutions.Length - 1]; }
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum CursorMode
	{
		Auto = 0
	}

	public enum CursorLockMode
	{
		None = 0,
		Confined = 2
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;

		public static CursorLockMode lockState { get; set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}
}
