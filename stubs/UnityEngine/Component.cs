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
		public T[] GetComponents<T>() => Go.GetComponents<T>();
		public T GetComponentInChildren<T>() => Go.GetComponentInChildren<T>(false);
		public T[] GetComponentsInChildren<T>() => Go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Go.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => Go.GetComponentsInChildren(includeInactive, result);
		public T GetComponentInParent<T>() => Go.GetComponentInParent<T>();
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
