// Stand-in for Unity's Rect struct, written for this project (not Unity's code).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect
	{
		[SerializeField] float m_XMin, m_YMin, m_Width, m_Height;
		public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
		public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }
		public float x { get => m_XMin; set => m_XMin = value; }
		public float y { get => m_YMin; set => m_YMin = value; }
		public float width { get => m_Width; set => m_Width = value; }
		public float height { get => m_Height; set => m_Height = value; }
		/// <summary>
		/// position, xMin, yMin, xMax and yMax have no setters in this stub, whereas Unity's Rect
		/// lets each of them be set.
		/// </summary>
		public Vector2 position { get => new Vector2(m_XMin, m_YMin); }
		public Vector2 center { get => new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); set { m_XMin = value.x - m_Width / 2f; m_YMin = value.y - m_Height / 2f; } }
		public float xMin { get => m_XMin; }
		public float yMin { get => m_YMin; }
		public float xMax { get => m_XMin + m_Width; }
		public float yMax { get => m_YMin + m_Height; }
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains(Vector3 p) => Contains((Vector2)p);
	}
}
