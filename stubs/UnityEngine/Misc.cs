// Stand-in for Unity's Time, Input, Application and Debug: a fixed frame step, input fed by the host, an Android device, and the console.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal static double current;	// scaled time since the start, in seconds
		static double _realtime;	// unscaled time since the start
		internal static float step = 1f / 30f;
		static float _deltaTime = 1f / 30f;
		static float _timeScale = 1f;

		public static float deltaTime { get { return _deltaTime; } }
		public static float unscaledDeltaTime { get { return step; } }
		/// <summary>
		/// The fixed step is the frame step and fixedTime equals time, unlike Unity, where fixed
		/// updates run on their own step.
		/// </summary>
		public static float fixedDeltaTime { get { return step; } }
		public static float time { get { return (float)current; } }
		public static float fixedTime { get { return (float)current; } }
		public static float realtimeSinceStartup { get { return (float)_realtime; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value; }
		}

		internal static void Advance()
		{
			_deltaTime = step * _timeScale;
			current += _deltaTime;
			_realtime += step;
		}

		internal static void Reset(float frameStep)
		{
			step = frameStep;
			current = 0.0;
			_realtime = 0.0;
			_timeScale = 1f;
			_deltaTime = frameStep;
		}
	}

	public static class Input
	{
		internal static bool tapPending, backPending;
		static bool _tap, _back;

		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && _back; }
		public static bool GetMouseButton(int button) { return button == 0 && _tap; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _tap; }
		public static Touch GetTouch(int index) { return default(Touch); }
		/// <summary>
		/// No touches are ever reported and the pointer sits at screen centre, even for a Tap,
		/// unlike Unity on a device.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }
		public static Vector3 acceleration { get { return Vector3.zero; } }

		internal static void BeginFrame()
		{
			_tap = tapPending;
			_back = backPending;
			tapPending = backPending = false;
		}

		internal static void EndFrame()
		{
			_tap = _back = false;
		}

		internal static void Reset()
		{
			tapPending = backPending = _tap = _back = false;
		}
	}

	public static class Application
	{
		internal static bool quitRequested;

		public static void Quit() { quitRequested = true; }

		public static string dataPath { get; internal set; } = AppContext.BaseDirectory;
		public static string persistentDataPath { get; internal set; } = "";
		public static string version { get { return "1.0"; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message is null ? "Null" : message.ToString());
		}
	}
}
