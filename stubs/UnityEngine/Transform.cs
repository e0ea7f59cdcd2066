// Stand-in for Unity's Transform and RectTransform (2D-first hierarchy maths), written for this project (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p != null && p.m_Destroyed) p = p.m_GameObject != null && !p.m_GameObject.m_Destroyed ? p.m_GameObject.transform : null;
			if (ReferenceEquals(p, m_Parent)) return;
			for (var t = p; t != null; t = t.m_Parent)
				if (t == this) { Debug.LogError("Cannot make " + name + " a child of itself or of its own children."); return; }
			var go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			var oldScene = root.m_GameObject.m_Scene;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			else go.m_Scene = oldScene;
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				if (p != null) { var ps = p.lossyScale; scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z)); }
				m_LocalScale = scale;
			}
			bool nowActive = go.activeInHierarchy;
			if (wasActive != nowActive) Engine.ActivationChanged(go, nowActive);
		}
		static float Div(float a, float b) => b == 0f ? a : a / b;

		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform cur = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in cur.m_Children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string n) => Find(n);
		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			var l = m_Parent.m_Children; l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}
		public Vector3 lossyScale
		{
			get { var s = m_LocalScale; for (var t = m_Parent; t != null; t = t.m_Parent) s = Vector3.Scale(s, t.m_LocalScale); return s; }
		}
		/// <summary>
		/// right and up are built from the world rotation about z alone, so they always lie in the
		/// xy plane, whereas Unity turns them by the full rotation.
		/// </summary>
		float WorldZ => rotation.eulerAngles.z * Mathf.Deg2Rad;
		public Vector3 right
		{
			get { float a = WorldZ; return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0f); }
		}
		public Vector3 up
		{
			get { float a = WorldZ; return new Vector3(-(float)Math.Sin(a), (float)Math.Cos(a), 0f); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			for (var t = this; t != null; t = t.m_Parent) p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.m_LocalPosition;
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div0(p.x, m_LocalScale.x), Div0(p.y, m_LocalScale.y), Div0(p.z, m_LocalScale.z));
		}
		static float Div0(float a, float b) => b == 0f ? 0f : a / b;
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				var a = new Vector2(m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x, m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
				return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
			}
		}
		public Vector2 anchoredPosition
		{
			get { var r = AnchorReference; return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
			set { var r = AnchorReference; m_LocalPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
		}
		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
		public Vector2 anchorMin { get => m_AnchorMin; }
		public Vector2 anchorMax { get => m_AnchorMax; set { var a = anchoredPosition; m_AnchorMax = value; anchoredPosition = a; } }
		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				var size = new Vector2(m_SizeDelta.x + pr.width * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + pr.height * (m_AnchorMax.y - m_AnchorMin.y));
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
