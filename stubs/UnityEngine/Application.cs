// Stand-in for Unity's Application, Screen, SleepTimeout and SystemInfo, written for this project (not Unity's code).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void ClearHandlers() { logMessageReceived = null; }
		internal static void Raise(string condition, string stack, LogType type)
		{
			var h = logMessageReceived;
			if (h != null) foreach (LogCallback d in h.GetInvocationList()) { try { d(condition, stack, type); } catch (Exception) { } }
		}

		static string Dir(string env, string fallback)
		{
			string p = Environment.GetEnvironmentVariable(env);
			if (string.IsNullOrEmpty(p)) p = fallback;
			return p.Replace('\\', '/').TrimEnd('/');
		}
		public static string persistentDataPath
		{
			get
			{
				// Unlike Unity's per-application platform folder, this path comes from an
				// environment variable or a "persistent" folder under the current directory, and
				// each read creates the folder.
				string p = Dir("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), "persistent"));
				try { Directory.CreateDirectory(p); } catch (Exception) { }
				return p;
			}
		}
		public static string streamingAssetsPath => Dir("UNITY_STREAMING_ASSETS_PATH", AppContext.BaseDirectory + "StreamingAssets");
		public static string loadedLevelName => SceneManagement.SceneManager.s_LoadedLevelName;
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive);
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1920 by 1080 here, while Unity reports the real screen size.
		/// </summary>
		public static int width { get; } = 1920;
		public static int height { get; } = 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		static string s_Id;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_Id == null)
				{
					using var sha = System.Security.Cryptography.SHA1.Create();
					var h = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName ?? "machine"));
					s_Id = Convert.ToHexString(h).ToLowerInvariant();
				}
				return s_Id;
			}
		}
	}
}
