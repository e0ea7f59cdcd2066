// Stand-in for Unity's Component and Behaviour, written for this project (not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;
		internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }
		public string tag { get => m_GameObject?.tag; set { if (m_GameObject != null) m_GameObject.tag = value; } }
		public bool CompareTag(string tag) => m_GameObject != null && m_GameObject.CompareTag(tag);
		// Called by the engine once the component sits on its GameObject.
		internal virtual void OnAttached() { }

		GameObject Go => m_GameObject ?? throw new NullReferenceException("The component " + GetType().Name + " is not attached to a GameObject.");
		public T GetComponent<T>() => Go.GetComponent<T>();
		public Component GetComponent(Type type) => Go.GetComponent(type);
		public Component GetComponent(string type) => Go.GetComponent(type);
		public T[] GetComponents<T>() => Go.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => Go.GetComponents(results);
		public Component[] GetComponents(Type type) => Go.GetComponents(type);
		public T GetComponentInChildren<T>() => Go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => Go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Go.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => Go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Go.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => Go.GetComponentsInChildren(includeInactive, result);
		public void GetComponentsInChildren<T>(List<T> result) => Go.GetComponentsInChildren(false, result);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Go.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => Go.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => Go.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => Go.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => Go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => Go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => Go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Go.BroadcastMessage(methodName, parameter, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Go.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; Engine.EnabledChanged(this); }
		}
		public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
	}
}
