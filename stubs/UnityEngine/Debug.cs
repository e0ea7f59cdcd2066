// Stand-in for Unity's Debug, LogType and Gizmos, written for this project (not Unity's code).
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		[ThreadStatic] static int s_Depth;
		public static bool isDebugBuild => true;

		internal static void Write(LogType type, object message, string stackTrace = null)
		{
			string text = message == null ? "Null" : message is string s ? s : message.ToString();
			if (s_Depth > 2) return;
			s_Depth++;
			try
			{
				string prefix = type == LogType.Log ? "" : "[" + type + "] ";
				try { Console.Out.WriteLine(prefix + text + (type == LogType.Exception ? "\n" + stackTrace : "")); } catch (Exception) { }
				Application.Raise(text, stackTrace ?? Environment.StackTrace, type);
			}
			finally { s_Depth--; }
		}
		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context)
		{
			if (exception == null) return;
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? Environment.StackTrace);
		}
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
