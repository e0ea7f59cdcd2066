// Stand-in for Unity's Application, Screen, SleepTimeout, SystemInfo and PlayerPrefs, written for this project (not Unity's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		internal static void ClearHandlers() { logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; }
		internal static void Raise(string condition, string stack, LogType type)
		{
			var threaded = logMessageReceivedThreaded;
			if (threaded != null) foreach (LogCallback d in threaded.GetInvocationList()) { try { d(condition, stack, type); } catch (Exception) { } }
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
				string p = Dir("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), "persistent"));
				try { Directory.CreateDirectory(p); } catch (Exception) { }
				return p;
			}
		}
		public static string streamingAssetsPath => Dir("UNITY_STREAMING_ASSETS_PATH", AppContext.BaseDirectory + "StreamingAssets");
		public static string dataPath => AppContext.BaseDirectory.Replace('\\', '/').TrimEnd('/');
		public static string temporaryCachePath => Path.GetTempPath().Replace('\\', '/').TrimEnd('/');
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static string version => "1.0";
		public static string unityVersion => "5.6.0f3";
		public static string productName => "Game";
		public static string companyName => "DefaultCompany";
		public static string identifier => "com.DefaultCompany.Game";
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string loadedLevelName => SceneManagement.SceneManager.s_LoadedLevelName;
		public static int loadedLevel => 0;
		public static bool isLoadingLevel => SceneManagement.SceneManager.s_Pending.Count > 0;
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive);
		public static void LoadLevelAdditive(string name) => LoadLevelAdditiveAsync(name);
		// The stand-in records the request; Engine.QuitRequested tells whether the game asked to quit.
		public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); quitting?.Invoke(); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
		internal static void Reset() { width = 1920; height = 1080; }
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
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int systemMemorySize => 8192;
		public static int processorCount => Environment.ProcessorCount;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Data;
		static string s_File;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		internal static void Reset() { s_Data = null; s_File = null; }
		static Dictionary<string, object> Data
		{
			get
			{
				string f = FilePath;
				if (s_Data != null && s_File == f) return s_Data;
				s_Data = new Dictionary<string, object>(); s_File = f;
				if (File.Exists(f))
					foreach (var line in File.ReadAllLines(f))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Encoding.UTF8.GetString(Convert.FromBase64String(p[1]));
						var inv = System.Globalization.CultureInfo.InvariantCulture;
						if (p[0] == "i") s_Data[key] = int.Parse(p[2], inv);
						else if (p[0] == "f") s_Data[key] = float.Parse(p[2], inv);
						else s_Data[key] = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
					}
				return s_Data;
			}
		}
		static void Set(string key, object v) { Data[key] = v; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			foreach (var kv in Data)
			{
				string k = Convert.ToBase64String(Encoding.UTF8.GetBytes(kv.Key));
				if (kv.Value is int i) sb.Append("i\t").Append(k).Append('\t').Append(i.ToString(inv));
				else if (kv.Value is float f) sb.Append("f\t").Append(k).Append('\t').Append(f.ToString("R", inv));
				else sb.Append("s\t").Append(k).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes((string)kv.Value)));
				sb.Append('\n');
			}
			File.WriteAllText(s_File, sb.ToString());
		}
	}
}
