// Stand-in for Unity's Time: clocks that advance only when the host steps a frame.
namespace UnityEngine
{
	public static class Time
	{
		// Kept in double so long runs add up exactly enough for the fixed steps.
		static double s_Time, s_Unscaled, s_Fixed;
		static float s_TimeScale = 1f;
		static float s_DeltaTime;
		static bool s_InFixed;

		public static float time { get { return (float)s_Time; } }
		public static float unscaledTime { get { return (float)s_Unscaled; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_Time = s_Unscaled = s_Fixed = 0.0;
			unscaledDeltaTime = s_DeltaTime = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
			s_InFixed = false;
		}

		internal static void BeginFrame(float frameTime)
		{
			frameCount++;
			unscaledDeltaTime = frameTime;
			s_Unscaled += frameTime;
			s_DeltaTime = frameTime * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		// Moves the fixed clock one step when it lags the frame clock.
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0f || s_Fixed + fixedDeltaTime > s_Time + 1e-6)
			{
				s_InFixed = false;
				return false;
			}
			s_Fixed += fixedDeltaTime;
			s_InFixed = true;
			return true;
		}
	}
}
