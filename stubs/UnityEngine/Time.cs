// Stand-in for UnityEngine's Time (plain stand-in of the engine: the clock is advanced by Host.Step).
namespace UnityEngine
{
	public sealed class Time
	{
		static float s_DeltaTime;
		static float s_Time;
		static float s_FixedDeltaTime = 0.02f;
		internal static bool s_InFixedUpdate;

		// inside FixedUpdate this is fixedDeltaTime, like Unity
		public static float deltaTime
		{
			get { return s_InFixedUpdate ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float time
		{
			get { return s_Time; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
		}

		internal static void Advance(float dt)
		{
			s_DeltaTime = dt;
			s_Time += dt;
		}

		internal static void Reset()
		{
			s_DeltaTime = 0f;
			s_Time = 0f;
			s_InFixedUpdate = false;
		}
	}
}
