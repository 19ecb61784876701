// Stand-in for Unity's UnityEngine.Time (engine module): simulated clocks advanced by the stand-in's frame
// loop by a fixed step per frame (1/30 s of unscaled time, scaled by timeScale for game time).
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 30f;

		static float s_timeScale = 1f;
		internal static bool s_inFixed;
		internal static float s_deltaTime, s_time, s_unscaledDeltaTime, s_unscaledTime, s_fixedTime;
		internal static int s_frameCount;

		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
		public static float smoothDeltaTime { get { return s_deltaTime; } }
		public static float fixedDeltaTime { get; set; } = FrameStep;
		public static float fixedTime { get { return s_fixedTime; } }
		public static int frameCount { get { return s_frameCount; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_timeScale = 1f;
			s_inFixed = false;
			s_deltaTime = s_time = s_unscaledDeltaTime = s_unscaledTime = s_fixedTime = 0f;
			s_frameCount = 0;
			fixedDeltaTime = FrameStep;
		}

		internal static void Advance()
		{
			s_frameCount++;
			s_unscaledDeltaTime = FrameStep;
			s_unscaledTime += FrameStep;
			s_deltaTime = FrameStep * s_timeScale;
			s_time += s_deltaTime;
		}
	}
}
