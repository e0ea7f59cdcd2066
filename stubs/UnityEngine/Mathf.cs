// Stand-in for Unity's Mathf and Random, written for this project (not Unity's code).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;

		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int v) => Math.Abs(v);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float MoveTowards(float current, float target, float maxDelta) => Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
	}

	public static class Random
	{
		static System.Random s_Rand = new System.Random();
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return s_Rand.Next(min, max);
			return max + 1 + s_Rand.Next(0, min - max);
		}
		public static float Range(float min, float max) => min + (max - min) * value;
		public static float value => (float)(s_Rand.Next(0, 16777217) / 16777216.0);
		public static Vector2 insideUnitCircle
		{
			get { double a = s_Rand.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_Rand.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
		}
	}
}
