// Stand-in for Unity's Color struct, written for this project (not Unity's code).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
	}
}
