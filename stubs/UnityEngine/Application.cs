// Stand-in for Unity's Application (scene loading through Engine), AsyncOperation, Screen and Time.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isPlaying { get { return true; } }

		// the scene is built at the end of the next frame, as a load that takes a moment
		public static AsyncOperation LoadLevelAsync(string _levelName)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.LoadLevel(_levelName, operation);
			return operation;
		}

		public static void Quit()
		{
			Console.WriteLine("[application] quit");
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string _url)
		{
			Console.WriteLine("[application] open " + _url);
			Engine.OpenedUrl = _url;
		}
	}

	// done once the scene is built
	public class AsyncOperation
	{
		internal bool mDone;

		public float progress { get { return mDone ? 1 : 0; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;

		public static void SetResolution(int _width, int _height, bool _fullscreen)
		{
			width = _width;
			height = _height;
		}
	}

	// game time: advanced by Engine.Frame, scaled by timeScale
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; } = 0.02f;
	}
}
