// Stand-in for the Unity engine (UnityEngine.Screen); not the real engine.
namespace UnityEngine
{
	/// <summary>Screen size in pixels, set by the host (EngineHost.SetScreenSize).</summary>
	public sealed class Screen
	{
		internal static int _width = 1280;
		internal static int _height = 720;

		public static int width
		{
			get { return _width; }
		}

		public static int height
		{
			get { return _height; }
		}
	}
}
