// Stand-in for Unity's Debug, LogType and Gizmos, written for this project (not Unity's code).
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		[ThreadStatic] static int s_Depth;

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
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception)
		{
			if (exception == null) return;
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? Environment.StackTrace);
		}
		/// <summary>
		/// This draws nothing in the stub, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
