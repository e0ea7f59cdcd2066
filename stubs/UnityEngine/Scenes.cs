// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode), written for this project (not Unity's code).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		static int s_NextHandle;
		internal readonly string name, path;
		internal readonly int handle = ++s_NextHandle;
		internal bool isLoaded = true;
		internal SceneData(string path) { this.path = path; name = Resources.LastPart(path); }
	}

	public struct Scene : IEquatable<Scene>
	{
		internal readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }
		public string name => m_Data?.name;
		public int handle => m_Data?.handle ?? 0;
		public bool isLoaded => m_Data != null && m_Data.isLoaded;
		public bool IsValid() => m_Data != null;
		public bool Equals(Scene o) => m_Data == o.m_Data;
		public override bool Equals(object o) => o is Scene s && Equals(s);
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		sealed class Pending { public AsyncOperation Op; public string Path; public LoadSceneMode Mode; public SceneData Unload; public int Due; }

		internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
		internal static SceneData s_Active, s_Loading;
		internal static SceneData s_DontDestroy = new SceneData("DontDestroyOnLoad");
		internal static readonly List<object> s_Pending = new List<object>();
		internal static string s_LoadedLevelName = "";

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() { Reset(); }
		internal static void Reset()
		{
			foreach (var s in s_Scenes) s.isLoaded = false;
			s_Scenes.Clear(); s_Pending.Clear();
			s_Active = new SceneData("");
			s_Scenes.Add(s_Active);
			s_Loading = null;
			s_DontDestroy = new SceneData("DontDestroyOnLoad");
			s_LoadedLevelName = "";
			sceneLoaded = null;
		}
		internal static SceneData SceneForNewObjects => s_Loading ?? s_Active;

		public static Scene GetSceneByName(string name)
		{
			foreach (var s in s_Scenes) if (s.isLoaded && (s.name == name || s.path == name)) return new Scene(s);
			return default;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			// Any name is accepted and becomes an empty scene of that name once it completes one
			// frame later, whereas Unity logs an error and returns null for a scene that is not in
			// the build.
			var p = new Pending { Op = new AsyncOperation(), Path = (sceneName ?? "").Replace('\\', '/'), Mode = mode, Due = Time.s_FrameCount + 1 };
			s_Pending.Add(p);
			return p.Op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var s = GetSceneByName(sceneName);
			if (!s.IsValid()) s = GetSceneByName(Resources.LastPart(sceneName ?? ""));
			return UnloadSceneAsync(s);
		}
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.IsValid() || !scene.isLoaded) { Debug.LogError("Scene to unload is invalid"); return null; }
			var p = new Pending { Op = new AsyncOperation(), Unload = scene.m_Data, Due = Time.s_FrameCount + 1 };
			s_Pending.Add(p);
			return p.Op;
		}

		internal static void BeginFrame()
		{
			foreach (Pending p in s_Pending) if (p.Due <= Time.s_FrameCount && p.Op.m_Progress < 0.9f) p.Op.m_Progress = 0.9f;
		}
		internal static void CompleteDue()
		{
			foreach (Pending p in s_Pending.ToArray())
			{
				if (p.Due > Time.s_FrameCount) continue;
				s_Pending.Remove(p);
				if (p.Unload != null) CompleteUnload(p); else CompleteLoad(p);
			}
		}
		static void DestroyRoots(Func<SceneData, bool> which)
		{
			foreach (var go in Engine.LiveObjects())
				if (go.transform.m_Parent == null && !go.m_Destroyed && which(go.m_Scene)) Engine.DestroyNow(go, true);
		}
		static void CompleteLoad(Pending p)
		{
			var sd = new SceneData(p.Path);
			if (p.Mode == LoadSceneMode.Single)
			{
				DestroyRoots(s => s != s_DontDestroy);
				foreach (var s in s_Scenes) s.isLoaded = false;
				s_Scenes.Clear();
				s_Scenes.Add(sd);
				s_Active = sd;
			}
			else s_Scenes.Add(sd);
			s_LoadedLevelName = sd.name;
			s_Loading = sd;
			try
			{
				var h = sceneLoaded;
				if (h != null) foreach (UnityAction<Scene, LoadSceneMode> d in h.GetInvocationList())
					{ try { d(new Scene(sd), p.Mode); } catch (Exception e) { Debug.LogException(e); } }
			}
			finally { s_Loading = null; }
			p.Op.Complete();
			Engine.ResumeWaitingOn(p.Op);
		}
		static void CompleteUnload(Pending p)
		{
			var sd = p.Unload;
			DestroyRoots(s => s == sd);
			sd.isLoaded = false;
			s_Scenes.Remove(sd);
			if (s_Active == sd)
			{
				// Unloading the only loaded scene is allowed here and leaves a new, unnamed, empty
				// scene as the active one, whereas Unity refuses to unload the last loaded scene.
				if (s_Scenes.Count == 0) s_Scenes.Add(new SceneData(""));
				s_Active = s_Scenes[0];
			}
			p.Op.Complete();
			Engine.ResumeWaitingOn(p.Op);
		}
	}
}
