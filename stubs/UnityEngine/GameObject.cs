// Stand-in for Unity's GameObject, written for this project (not Unity's code).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal SceneManagement.SceneData m_Scene;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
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
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (var t = transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		public bool isStatic { get; set; }
		public int layer { get; set; }
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		public bool CompareTag(string tag) => m_Tag == tag;
		public SceneManagement.Scene scene => new SceneManagement.Scene(transform.root.gameObject.m_Scene);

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
		public Component GetComponent(string type) { foreach (var c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) results.Add(t); }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }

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
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			Component found = null;
			Walk(includeInactive, g => (found = g.GetComponent(type)) != null);
			return found;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			Walk(includeInactive, g => { foreach (var c in g.m_Components) if (!c.m_Destroyed && c is T t) result.Add(t); return false; });
		}
		public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var l = new List<Component>();
			Walk(includeInactive, g => { l.AddRange(g.GetComponents(type)); return false; });
			return l.ToArray();
		}
		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (var t = transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				var c = t.m_GameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.m_Parent)
				if (t.m_GameObject.activeInHierarchy) { var c = t.m_GameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			for (var t = transform; t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.activeInHierarchy) l.AddRange(t.m_GameObject.GetComponents<T>());
			return l.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			Walk(false, g => { any |= Engine.Send(g, methodName, parameter); return false; });
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = transform; t != null; t = t.m_Parent) any |= Engine.Send(t.m_GameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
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
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) { foreach (var go in Engine.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go; return null; }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var go in Engine.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}
}
