// Stand-in for Unity's Time, Input and KeyCode, written for this project (not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Unscaled;
		internal static float s_DeltaTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;
		public static float time => (float)s_Time;
		public static float deltaTime => s_DeltaTime;
		public static float unscaledDeltaTime => Engine.FrameTime;
		public static float realtimeSinceStartup => (float)s_Unscaled;
		public static int frameCount => s_FrameCount;
		public static float timeScale
		{
			get => s_TimeScale;
			set { if (value < 0f) { Debug.LogError("Time.timeScale can't be negative"); return; } s_TimeScale = value; }
		}
		internal static void Reset() { s_Time = 0; s_Unscaled = 0; s_DeltaTime = 0; s_FrameCount = 0; s_TimeScale = 1f; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> s_Down = new Dictionary<KeyCode, int>();

		// The stand-in's own controls: a key pressed here is down during the next frame step and stays held until released (or Engine.Reset).
		public static void PressKey(KeyCode key) { if (s_Held.Add(key)) s_Down[key] = Time.frameCount + 1; }
		public static void ReleaseKey(KeyCode key) { s_Held.Remove(key); }
		internal static void Reset() { s_Held.Clear(); s_Down.Clear(); }

		static bool ThisStep<T>(Dictionary<T, int> d, T k) => Engine.InStep && d.TryGetValue(k, out int f) && f == Time.frameCount;
		public static bool GetKeyDown(KeyCode key) => ThisStep(s_Down, key);
	}

	public enum KeyCode
	{
		Alpha1 = 49, Alpha2 = 50,
	}
}
