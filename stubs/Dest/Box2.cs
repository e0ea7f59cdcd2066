// Stand-in for Dest.Math's Box2 (a geometry library): an oriented 2D box; written for this project.
using UnityEngine;

namespace Dest.Math
{
	public struct Box2
	{
		public Vector2 Center;
		public Vector2 Axis0;
		public Vector2 Axis1;
		public Vector2 Extents;

		public Box2(Vector2 center, Vector2 axis0, Vector2 axis1, Vector2 extents)
		{
			Center = center;
			Axis0 = axis0;
			Axis1 = axis1;
			Extents = extents;
		}

		// Corners counter-clockwise, starting at -axis0 -axis1.
		public void CalcVertices(out Vector2 vertex0, out Vector2 vertex1, out Vector2 vertex2, out Vector2 vertex3)
		{
			Vector2 e0 = Axis0 * Extents.x;
			Vector2 e1 = Axis1 * Extents.y;
			vertex0 = Center - e0 - e1;
			vertex1 = Center + e0 - e1;
			vertex2 = Center + e0 + e1;
			vertex3 = Center - e0 + e1;
		}
	}
}
