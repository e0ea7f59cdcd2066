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
		public static float timeSinceLevelLoad => (float)(s_Time - SceneManagement.SceneManager.s_LevelLoadTime);
		public static float deltaTime => s_DeltaTime;
		public static float unscaledDeltaTime => Engine.FrameTime;
		public static float unscaledTime => (float)s_Unscaled;
		public static float realtimeSinceStartup => (float)s_Unscaled;
		public static float smoothDeltaTime => s_DeltaTime;
		public static float fixedTime => (float)s_Time;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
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
		static readonly Dictionary<KeyCode, int> s_Down = new Dictionary<KeyCode, int>(), s_Up = new Dictionary<KeyCode, int>();
		static readonly HashSet<int> s_MouseHeld = new HashSet<int>();
		static readonly Dictionary<int, int> s_MouseDown = new Dictionary<int, int>(), s_MouseUp = new Dictionary<int, int>();
		static Vector3 s_MousePosition;

		// The stand-in's own controls: a key pressed here is down during the next frame step and held until released.
		public static void PressKey(KeyCode key) { if (s_Held.Add(key)) s_Down[key] = Time.frameCount + 1; }
		public static void ReleaseKey(KeyCode key) { if (s_Held.Remove(key)) s_Up[key] = Time.frameCount + 1; }
		public static void PressMouseButton(int button) { if (s_MouseHeld.Add(button)) s_MouseDown[button] = Time.frameCount + 1; }
		public static void ReleaseMouseButton(int button) { if (s_MouseHeld.Remove(button)) s_MouseUp[button] = Time.frameCount + 1; }
		public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }
		internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_MouseHeld.Clear(); s_MouseDown.Clear(); s_MouseUp.Clear(); s_MousePosition = Vector3.zero; }

		static bool ThisStep<T>(Dictionary<T, int> d, T k) => Engine.InStep && d.TryGetValue(k, out int f) && f == Time.frameCount;
		public static bool GetKeyDown(KeyCode key) => ThisStep(s_Down, key);
		public static bool GetKeyUp(KeyCode key) => ThisStep(s_Up, key);
		public static bool GetKey(KeyCode key) => s_Held.Contains(key);
		public static bool GetMouseButtonDown(int button) => ThisStep(s_MouseDown, button);
		public static bool GetMouseButtonUp(int button) => ThisStep(s_MouseUp, button);
		public static bool GetMouseButton(int button) => s_MouseHeld.Contains(button);
		public static bool anyKey => s_Held.Count > 0 || s_MouseHeld.Count > 0;
		public static bool anyKeyDown { get { foreach (var k in s_Held) if (GetKeyDown(k)) return true; foreach (var b in s_MouseHeld) if (GetMouseButtonDown(b)) return true; return false; } }
		public static Vector3 mousePosition => s_MousePosition;
		public static int touchCount => 0;
		public static bool multiTouchEnabled { get; set; } = true;
		public static float GetAxis(string axisName) => GetAxisRaw(axisName);
		public static float GetAxisRaw(string axisName)
		{
			if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			return 0f;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}
}
