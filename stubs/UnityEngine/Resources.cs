// Stand-in for Unity's Resources, its asset types (TextAsset, Sprite, AudioClip, Mesh, ScriptableObject) and the project's text prefab files, written for this project (not Unity's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		internal static void ClearCache()
		{
			foreach (var go in s_Prefabs.Values) Engine.DestroyNow(go, false);
			s_Prefabs.Clear();
			foreach (var o in s_Cache.Values) if (o is GameObject go) Engine.DestroyNow(go, false); else if ((object)o != null) o.m_Destroyed = true;
			s_Cache.Clear();
		}
		/// <summary>
		/// Assets are read from disk, from a Resources folder beside the running program's files,
		/// whereas Unity loads them from the data built into the player.
		/// </summary>
		static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly string[] s_TextExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			var type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			string key = type.FullName + "|" + path;
			if (s_Cache.TryGetValue(key, out var hit) && (object)hit != null && !hit.m_Destroyed) return hit;
			Object result = LoadUncached(path, type);
			if ((object)result != null) s_Cache[key] = result;
			return result;
		}
		static Object LoadUncached(string path, Type type)
		{
			string file = Path.Combine(Folder, path);
			bool wantsGo = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsGo && File.Exists(file + ".prefab"))
			{
				if (!s_Prefabs.TryGetValue(path, out var prefab) || prefab.m_Destroyed) s_Prefabs[path] = prefab = PrefabFile(path, file + ".prefab");
				return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (var ext in s_TextExt)
					if (File.Exists(file + ext))
					{
						var bytes = File.ReadAllBytes(file + ext);
						return new TextAsset(bytes) { name = LastPart(path) };
					}
			if (type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type)) return null;
			// A path with no prefab or text file still gives a new empty GameObject named after
			// the path's last part, whereas Unity's Resources.Load gives null for a path it has no
			// asset for.
			if (wantsGo)
			{
				Engine.s_BuildingAsset++;
				try { return new GameObject(LastPart(path)); } finally { Engine.s_BuildingAsset--; }
			}
			// Any other concrete asset type also gives a blank instance, not null, when no file
			// matches, whereas Unity gives null for a missing asset.
			return Blank(type, LastPart(path));
		}

		internal static string LastPart(string path) { path = path.TrimEnd('/'); int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

		// A blank asset of the asked type (art the project does not carry).
		internal static Object Blank(Type type, string name)
		{
			if (type == typeof(Object) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
			Object o;
			if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
			else if (type == typeof(GameObject)) { Engine.s_BuildingAsset++; try { o = new GameObject(name); } finally { Engine.s_BuildingAsset--; } }
			else
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (MissingMethodException) { return null; }
			}
			o.name = name;
			return o;
		}

		// The project's prefab files: each non-empty line not starting with '#' is a component type name for the root
		// (comma-separated names allowed) or "Child/Path: TypeA, TypeB" for a child (intermediate children made as needed).
		static GameObject PrefabFile(string path, string file)
		{
			Engine.s_BuildingAsset++;
			try
			{
				var root = new GameObject(LastPart(path));
				var lines = File.ReadAllLines(file);
				bool ui = false;
				foreach (var raw in lines)
				{
					var line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#") || line.Contains(":")) continue;
					foreach (var n in line.Split(',')) { var t = ResolveType(n.Trim()); if (t != null && Engine.LooksLikeUI(t)) ui = true; }
				}
				if (ui) Engine.EnsureRectTransform(root);
				foreach (var raw in lines)
				{
					var line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					GameObject target = root;
					string types = line;
					int colon = line.IndexOf(':');
					if (colon >= 0)
					{
						types = line.Substring(colon + 1);
						var names = new List<Type>();
						foreach (var n in types.Split(',')) { var nt = n.Trim(); if (nt.Length > 0) { var t = ResolveType(nt); if (t != null) names.Add(t); } }
						var cur = root.transform;
						var parts = line.Substring(0, colon).Trim().Split('/');
						for (int i = 0; i < parts.Length; i++)
						{
							if (parts[i].Trim().Length == 0) continue;
							var next = cur.Find(parts[i].Trim());
							if (next == null)
							{
								Type first = null;
								if (i == parts.Length - 1) foreach (var t in names) if (Engine.LooksLikeUI(t)) { first = t; break; }
								next = Placeholders.NewChild(cur.gameObject, parts[i].Trim(), first);
							}
							cur = next;
						}
						target = cur.gameObject;
					}
					foreach (var n in types.Split(','))
					{
						var nt = n.Trim();
						if (nt.Length == 0) continue;
						var t = ResolveType(nt);
						if (t == null) { Debug.LogError("Prefab " + path + ": unknown component type '" + nt + "'"); continue; }
						if (!typeof(Component).IsAssignableFrom(t)) { Debug.LogError("Prefab " + path + ": '" + nt + "' is not a component type"); continue; }
						if (t == typeof(Transform) || target.GetComponent(t) == null || !t.IsDefined(typeof(DisallowMultipleComponent), true)) Engine.AddComponent(target, t);
					}
				}
				Placeholders.Fill(root);
				return root;
			}
			finally { Engine.s_BuildingAsset--; }
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		internal static Type ResolveType(string name)
		{
			if (s_Types.TryGetValue(name, out var t) && t != null) return t;
			Type best = null; int bestRank = int.MaxValue;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var ty in types)
				{
					if (ty == null) continue;
					int rank;
					if (ty.FullName == name) rank = 0;
					else if (ty.Name == name && !ty.IsNested) rank = !typeof(Component).IsAssignableFrom(ty) ? 9 : ty.Namespace == null ? 1 : ty.Namespace == "UnityEngine" ? 2 : ty.Namespace == "UnityEngine.UI" ? 3 : 4;
					else continue;
					if (rank < bestRank) { best = ty; bestRank = rank; }
				}
			}
			s_Types[name] = best;
			return best;
		}
	}

	public class TextAsset : Object
	{
		[SerializeField] byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text
		{
			get
			{
				var b = m_Bytes ?? new byte[0];
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public override string ToString() => text;
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// This only runs the type's constructor (non-public ones included), whereas Unity's
		/// CreateInstance also calls the new object's Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	public sealed class Sprite : Object
	{
		[SerializeField] Rect m_Rect = default;
		[SerializeField] float m_PixelsPerUnit = 100f;
		public Rect rect => m_Rect;
		public float pixelsPerUnit => m_PixelsPerUnit;
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] int m_Samples = 0, m_Frequency = 44100;
		public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
	}

	public sealed class Mesh : Object
	{
	}
}
