// Stand-in for Unity's UnityEngine.Object (identity, destroyed-equals-null, Destroy, Instantiate, Find), written for this project (not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId;
		internal readonly int m_InstanceID;
		internal bool m_Destroyed, m_Destroying;
		string m_Name = "";

		/// <summary>
		/// IDs here count up from 1, all positive; Unity gives objects made at run time negative
		/// IDs.
		/// </summary>
		public Object() { m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextId); }

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) { m_Name = value ?? ""; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => m_InstanceID;
		public override string ToString() => (object)this == null || m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

		static bool Same(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (an) return b.m_Destroyed;
			if (bn) return a.m_Destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) => Same(a, b);
		public static bool operator !=(Object a, Object b) => !Same(a, b);
		public static implicit operator bool(Object o) => (object)o != null && !o.m_Destroyed;
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return Same(this, other as Object);
		}
		public override int GetHashCode() => m_InstanceID;

		public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);
		/// <summary>
		/// Unity warns unless the target is a root GameObject or sits on one; this stub silently
		/// keeps the target's whole root hierarchy.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.s_DontDestroy;
		}

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in Engine.FindLive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
	}
}
