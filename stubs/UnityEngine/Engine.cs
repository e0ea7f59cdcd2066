// Stand-in for Unity's player loop and object registry (plus the stand-in's own frame driver, Engine), written for this project (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;
		// Game types that a scene or prefab references only inside its own hierarchy, because the game makes them at run time
		// (set by the host): a null field of such a type gets no new placeholder child, only an instance the hierarchy already holds.
		public static readonly HashSet<Type> RuntimeMadeTypes = new HashSet<Type>();
		public static bool InStep { get; private set; }

		internal enum Phase { None, Time, Start, Update, Coroutines, LateUpdate, Scenes, EndOfFrame, Destroy }
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Async, Coroutine }
		internal static Phase s_Phase;
		internal static int s_BuildingAsset;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Task> s_Downloads = new List<Task>();
		internal static readonly List<Camera> s_Cameras = new List<Camera>();

		// ---------------------------------------------------------------- frame driver
		public static void Step()
		{
			if (InStep) throw new InvalidOperationException("Engine.Step cannot be called from inside a frame step.");
			InStep = true;
			try
			{
				s_Phase = Phase.Time;
				Time.s_FrameCount++;
				// Each frame advances by the fixed FrameTime (one thirtieth of a second unless
				// changed) times timeScale, unlike Unity, whose deltaTime is the measured length
				// of the last frame.
				Time.s_DeltaTime = FrameTime * Time.timeScale;
				Time.s_Time += Time.s_DeltaTime;
				Time.s_Unscaled += FrameTime;
				WaitForDownloads();
				SceneManagement.SceneManager.BeginFrame();

				s_Phase = Phase.Start;
				foreach (var mb in s_Behaviours.ToArray())
				{
					if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledCalled) continue;
					mb.m_Started = true;
					if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
				}
				s_Phase = Phase.Update;
				foreach (var mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_Started && mb.m_EnabledCalled) Call(mb, "Update");
				s_Phase = Phase.Coroutines;
				foreach (var c in s_Coroutines.ToArray()) if (!c.m_Done && Ready(c)) Advance(c);
				Animator.UpdateAll(Time.s_DeltaTime);
				s_Phase = Phase.LateUpdate;
				foreach (var mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_Started && mb.m_EnabledCalled) Call(mb, "LateUpdate");
				s_Phase = Phase.Scenes;
				SceneManagement.SceneManager.CompleteDue();
				s_Phase = Phase.EndOfFrame;
				foreach (var c in s_Coroutines.ToArray())
					if (!c.m_Done && c.m_Wait == Wait.EndOfFrame && Time.s_FrameCount >= c.m_WaitFrame) Advance(c);
				s_Phase = Phase.Destroy;
				RunPendingDestroys();
				s_Objects.RemoveAll(o => o.m_Destroyed);
				s_Behaviours.RemoveAll(b => b.m_Destroyed);
				s_Coroutines.RemoveAll(c => c.m_Done);
				s_Cameras.RemoveAll(c => c.m_Destroyed);
			}
			finally { InStep = false; s_Phase = Phase.None; }
		}
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static bool StepUntil(Func<bool> condition, int maxFrames = 2000)
		{
			if (condition()) return true;
			for (int i = 0; i < maxFrames; i++) { Step(); if (condition()) return true; }
			return false;
		}

		public static void Reset()
		{
			foreach (var go in s_Objects.ToArray()) MarkDestroyed(go);
			Resources.ClearCache();
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_PendingDestroy.Clear(); s_Cameras.Clear();
			lock (s_Downloads) s_Downloads.Clear();
			s_BuildingAsset = 0;
			SceneManagement.SceneManager.Reset();
			Input.Reset();
			Time.Reset();
			Application.ClearHandlers();
			global::PhotonNetwork.Reset();
		}

		// Builds an object as a loaded scene would hold it: inactive, components added, serialized references filled, then activated.
		public static GameObject BuildSceneObject(string name, params Type[] components) => Build(name, null, components);
		public static T BuildSceneObject<T>(string name) where T : Component => BuildSceneObject<T>(name, null);
		// setup sets what the scene holds beyond the placeholders (list contents, extra components), before Awake runs.
		public static T BuildSceneObject<T>(string name, Action<T> setup) where T : Component =>
			Build(name, setup == null ? null : go => setup(go.GetComponent<T>()), new[] { typeof(T) }).GetComponent<T>();
		// Placeholders for the null references of a component the host added to a scene object in a setup.
		public static T AddSceneComponent<T>(GameObject go) where T : Component
		{
			T component = (T)AddComponent(go, typeof(T));
			Placeholders.Fill(go);
			return component;
		}
		static GameObject Build(string name, Action<GameObject> setup, Type[] components)
		{
			var go = new GameObject(name);
			go.m_ActiveSelf = false;
			foreach (var t in components) if (LooksLikeUI(t)) { EnsureRectTransform(go); break; }
			foreach (var t in components) AddComponent(go, t);
			Placeholders.Fill(go);
			setup?.Invoke(go);
			go.SetActive(true);
			return go;
		}

		static void WaitForDownloads()
		{
			Task[] pending;
			lock (s_Downloads) { s_Downloads.RemoveAll(t => t.IsCompleted); pending = s_Downloads.ToArray(); }
			// Unlike Unity, where downloads run alongside the frames, each step here blocks for up
			// to ten seconds on the pending download tasks and swallows any failure while waiting.
			if (pending.Length > 0) { try { Task.WaitAll(pending, TimeSpan.FromSeconds(10)); } catch (Exception) { } }
		}

		// ---------------------------------------------------------------- registry
		internal static void RegisterObject(GameObject go)
		{
			if (s_BuildingAsset > 0) { go.m_IsAsset = true; return; }
			s_Objects.Add(go);
			go.m_Scene = SceneManagement.SceneManager.SceneForNewObjects;
		}
		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go;
		}
		internal static List<Object> FindLive(Type type)
		{
			var result = new List<Object>();
			bool wantGo = type.IsAssignableFrom(typeof(GameObject));
			foreach (var go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (wantGo) result.Add(go);
				foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result;
		}

		// ---------------------------------------------------------------- components
		internal static bool NeedsRect(Type t) =>
			t.Namespace == "UnityEngine.UI" || typeof(EventSystems.UIBehaviour).IsAssignableFrom(t);
		static readonly Dictionary<Type, bool> s_UiLike = new Dictionary<Type, bool>();
		// For objects the stand-in creates (scene objects, placeholders, prefab files): does this component belong on a UI object?
		internal static bool LooksLikeUI(Type t)
		{
			if (t == typeof(RectTransform) || NeedsRect(t)) return true;
			if (IsEngineType(t) || !typeof(Component).IsAssignableFrom(t)) return false;
			if (s_UiLike.TryGetValue(t, out bool v)) return v;
			v = false;
			foreach (var i in t.GetInterfaces()) if (i.Namespace == "UnityEngine.EventSystems") v = true;
			if (!v)
				foreach (var f in Cloner.SerializedFields(t))
				{
					var ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
					if (ft == typeof(RectTransform) || (typeof(Component).IsAssignableFrom(ft) && ft.Namespace == "UnityEngine.UI")) { v = true; break; }
				}
			s_UiLike[t] = v;
			return v;
		}
		internal static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));

		internal static RectTransform EnsureRectTransform(GameObject go)
		{
			if (go.transform is RectTransform rt0) return rt0;
			var old = go.transform;
			var rt = new RectTransform { m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) { var l = old.m_Parent.m_Children; l[l.IndexOf(old)] = rt; }
			rt.m_Children = old.m_Children;
			foreach (var ch in rt.m_Children) ch.m_Parent = rt;
			go.m_Components[0] = rt;
			old.m_Children = new List<Transform>(); old.m_Parent = null; old.m_Destroyed = true;
			return rt;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (!typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent asking for invalid type " + type.Name); return null; }
			if (type == typeof(Transform)) return go.transform;
			if (type == typeof(RectTransform)) return EnsureRectTransform(go);
			if (type.IsAbstract || type.IsInterface) { Debug.LogError("Cannot add component of type '" + type.Name + "' because it is abstract."); return null; }
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && !req.m_Type0.IsAbstract && go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
			if (NeedsRect(type)) EnsureRectTransform(go);
			var c = CreateComponent(go, type);
			if (c is MonoBehaviour mb && !go.m_IsAsset)
			{
				s_Behaviours.Add(mb);
				if (go.activeInHierarchy) AwakeAndEnable(mb);
			}
			return c;
		}
		// Makes and attaches a component without running its lifecycle.
		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			catch (MissingMethodException) { c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
			c.m_GameObject = go;
			go.m_Components.Add(c);
			c.OnAttached();
			return c;
		}
		internal static void RegisterClonedBehaviour(MonoBehaviour mb) { if (!mb.m_GameObject.m_IsAsset) s_Behaviours.Add(mb); }

		// ---------------------------------------------------------------- lifecycle
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static MethodInfo FindLifecycle(Type type, string name)
		{
			if (!s_Methods.TryGetValue(type, out var d)) s_Methods[type] = d = new Dictionary<string, MethodInfo>();
			if (d.TryGetValue(name, out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null && !m.IsGenericMethodDefinition) break;
				m = null;
			}
			d[name] = m;
			return m;
		}
		internal static object Call(MonoBehaviour mb, string name)
		{
			var m = FindLifecycle(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_EnabledCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) { mb.m_EnabledCalled = true; Call(mb, "OnEnable"); }
		}
		static void DisableCall(MonoBehaviour mb) { if (mb.m_EnabledCalled) { mb.m_EnabledCalled = false; Call(mb, "OnDisable"); } }

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.m_IsAsset || go.m_Destroyed) return;
			if (nowActive) Activate(go); else Deactivate(go);
		}
		internal static void Activate(GameObject go)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject == go) AwakeAndEnable(mb);
			}
			foreach (var ch in go.transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf) Activate(ch.m_GameObject);
		}
		static void Deactivate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) { DisableCall(mb); StopAll(mb); }
			foreach (var ch in go.transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf) Deactivate(ch.m_GameObject);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.m_GameObject == null || mb.m_GameObject.m_IsAsset || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled) AwakeAndEnable(mb); else DisableCall(mb);
		}

		// ---------------------------------------------------------------- destroy
		static bool IsAsset(Object o) => (o as GameObject ?? (o as Component)?.m_GameObject)?.m_IsAsset ?? false;
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (IsAsset(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}
		static void RunPendingDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = new List<Object>();
				var keep = new List<KeyValuePair<Object, double>>();
				foreach (var p in s_PendingDestroy) if (p.Value <= Time.s_Time + 1e-9) due.Add(p.Key); else keep.Add(p);
				if (due.Count == 0) return;
				s_PendingDestroy.Clear(); s_PendingDestroy.AddRange(keep);
				foreach (var o in due) DestroyNow(o, true);
			}
		}
		internal static void DestroyNow(Object obj, bool callbacks)
		{
			if ((object)obj == null || obj.m_Destroyed || obj.m_Destroying) return;
			obj.m_Destroying = true;
			try
			{
				if (obj is GameObject go)
				{
					if (callbacks && !go.m_IsAsset)
					{
						if (go.activeInHierarchy) Deactivate(go);
						ForHierarchy(go, g =>
						{
							foreach (var c in g.m_Components.ToArray())
								if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_DestroyCalled) { mb.m_DestroyCalled = true; Call(mb, "OnDestroy"); }
						});
					}
					var t = go.transform;
					if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
					MarkDestroyed(go);
				}
				else if (obj is Component c)
				{
					if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
					if (c is MonoBehaviour mb)
					{
						if (callbacks) DisableCall(mb);
						StopAll(mb);
						if (callbacks && mb.m_Awoken && !mb.m_DestroyCalled) { mb.m_DestroyCalled = true; Call(mb, "OnDestroy"); }
					}
					c.m_GameObject?.m_Components.Remove(c);
					c.m_Destroyed = true;
				}
				else obj.m_Destroyed = true;
			}
			finally { obj.m_Destroying = false; }
		}
		static void ForHierarchy(GameObject go, Action<GameObject> a)
		{
			a(go);
			foreach (var ch in go.transform.m_Children.ToArray()) ForHierarchy(ch.m_GameObject, a);
		}
		static void MarkDestroyed(GameObject go)
		{
			ForHierarchy(go, g =>
			{
				g.m_Destroyed = true;
				foreach (var c in g.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour mb) StopAll(mb);
				}
			});
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (mb.m_Destroyed) return null;
			var go = mb.m_GameObject;
			if (go != null && !go.m_IsAsset && !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = mb, m_Routine = routine };
			c.m_Stack.Add(routine);
			mb.m_Coroutines.Add(c);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void FinishCoroutine(Coroutine c)
		{
			if (c.m_Done) return;
			c.m_Done = true;
			c.m_Owner?.m_Coroutines.Remove(c);
		}
		static void StopAll(MonoBehaviour mb) { foreach (var c in mb.m_Coroutines.ToArray()) FinishCoroutine(c); }

		static bool Ready(Coroutine c)
		{
			switch (c.m_Wait)
			{
				case Wait.NextFrame: return Time.s_FrameCount >= c.m_WaitFrame;
				case Wait.Seconds: return Time.s_FrameCount >= c.m_WaitFrame && Time.s_Time + 1e-6 >= c.m_WaitTime;
				case Wait.Async: return ((AsyncOperation)c.m_WaitOn).isDone;
				case Wait.Coroutine: return ((Coroutine)c.m_WaitOn).m_Done;
				default: return false;
			}
		}
		internal static void ResumeWaitingOn(AsyncOperation op)
		{
			foreach (var c in s_Coroutines.ToArray()) if (!c.m_Done && c.m_Wait == Wait.Async && ReferenceEquals(c.m_WaitOn, op)) Advance(c);
		}
		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				var top = c.m_Stack[c.m_Stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); FinishCoroutine(c); return; }
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
					if (c.m_Stack.Count == 0)
					{
						FinishCoroutine(c);
						foreach (var w in s_Coroutines.ToArray()) if (!w.m_Done && w.m_Wait == Wait.Coroutine && ReferenceEquals(w.m_WaitOn, c)) Advance(w);
						return;
					}
					continue;
				}
				object y = top.Current;
				c.m_WaitOn = null;
				switch (y)
				{
					case IEnumerator nested: c.m_Stack.Add(nested); continue;
					case Coroutine co:
						if (co.m_Done) continue;
						c.m_Wait = Wait.Coroutine; c.m_WaitOn = co; return;
					case WaitForSeconds w:
						c.m_Wait = Wait.Seconds; c.m_WaitTime = Time.s_Time + w.m_Seconds; c.m_WaitFrame = Time.s_FrameCount + 1; return;
					case WaitForEndOfFrame _:
						c.m_Wait = Wait.EndOfFrame; c.m_WaitFrame = InStep && s_Phase < Phase.EndOfFrame ? Time.s_FrameCount : Time.s_FrameCount + 1; return;
					case AsyncOperation op:
						c.m_Wait = Wait.Async; c.m_WaitOn = op; return;
					default:
						c.m_Wait = Wait.NextFrame; c.m_WaitFrame = Time.s_FrameCount + 1; return;
				}
			}
		}
	}

	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
}
