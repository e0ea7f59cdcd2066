// Stand-in for Unity's GameObject, written for this project (not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal SceneManagement.SceneData m_Scene;
		string m_Tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			var t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			Engine.RegisterObject(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var c in components) AddComponent(c);
		}

		public Transform transform => (Transform)m_Components[0];
		public GameObject gameObject => this;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (var t = transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		/// <summary>
		/// Any int is stored as given here, whereas Unity accepts only layers 0 to 31 and reports
		/// an error for any other value.
		/// </summary>
		public int layer { get; set; }
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		/// <summary>
		/// Any string is compared as it stands, whereas Unity also reports an error when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public bool CompareTag(string tag) => m_Tag == tag;

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.ActivationChanged(this, after);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

		public T GetComponent<T>() { foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) return t; return default; }
		public Component GetComponent(Type type) { foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) results.Add(t); }

		internal void Walk(bool includeInactive, Func<GameObject, bool> visit)
		{
			if (!includeInactive && !activeInHierarchy) return;
			WalkInner(includeInactive, visit);
		}
		bool WalkInner(bool includeInactive, Func<GameObject, bool> visit)
		{
			if (!includeInactive && !m_ActiveSelf) return false;
			if (visit(this)) return true;
			foreach (var ch in transform.m_Children.ToArray()) if (ch.m_GameObject.WalkInner(includeInactive, visit)) return true;
			return false;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T found = default;
			Walk(includeInactive, g => { var c = g.GetComponent<T>(); if (c != null) { found = c; return true; } return false; });
			return found;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			Walk(includeInactive, g => { foreach (var c in g.m_Components) if (!c.m_Destroyed && c is T t) result.Add(t); return false; });
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				var c = t.m_GameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string first = i < 0 ? path : path.Substring(0, i);
				foreach (var go in Engine.LiveObjects())
					if (go.transform.m_Parent == null && go.name == first && go.activeInHierarchy)
					{
						if (i < 0) return go;
						var t = go.transform.Find(path.Substring(i + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (var go in Engine.LiveObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}
}
