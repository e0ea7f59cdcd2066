/*
 * Static helpers that connect Unity transforms to the Dest.Math 2D box: building an oriented Box2
 * from a Transform, drawing a Box2 outline with Gizmos, and multiplying scale up a parent chain.
 */
using UnityEngine;
using Dest.Math;

public class MathLibUtils {
	
	/// <summary>
	/// Uses the x and y of position, right and up, and passes localScale x and y as the fourth
	/// argument, so parent scale does not affect the box.
	/// </summary>
	public static Dest.Math.Box2 CreateBox2(Transform box){
		return new Dest.Math.Box2(
			new Vector2 (box.position.x, box.position.y),
			new Vector2 (box.right.x, box.right.y),
			new Vector2 (box.up.x, box.up.y),
			new Vector2(box.localScale.x, box.localScale.y));
	}
	
	/// <summary>
	/// Draws the four edges aa→ab→bb→ba→aa from CalcVertices using the current Gizmos color.
	/// </summary>
	public static void DrawBox (ref Dest.Math.Box2 box){
		Vector2 aa, ab, bb, ba;
		box.CalcVertices (out aa, out ab, out bb, out ba);
		
		Gizmos.DrawLine (new Vector3 (aa.x, aa.y), new Vector3 (ab.x, ab.y));
		Gizmos.DrawLine (new Vector3 (ab.x, ab.y), new Vector3 (bb.x, bb.y));
		Gizmos.DrawLine (new Vector3 (bb.x, bb.y), new Vector3 (ba.x, ba.y));
		Gizmos.DrawLine (new Vector3 (ba.x, ba.y), new Vector3 (aa.x, aa.y));
	}
	
	/// <summary>
	/// Sets Gizmos.color before drawing and leaves it set for later Gizmo calls.
	/// </summary>
	public static void DrawBox (ref Dest.Math.Box2 box, Color c){
		Gizmos.color = c;
		Vector2 aa, ab, bb, ba;
		box.CalcVertices (out aa, out ab, out bb, out ba);
		
		Gizmos.DrawLine (new Vector3 (aa.x, aa.y), new Vector3 (ab.x, ab.y));
		Gizmos.DrawLine (new Vector3 (ab.x, ab.y), new Vector3 (bb.x, bb.y));
		Gizmos.DrawLine (new Vector3 (bb.x, bb.y), new Vector3 (ba.x, ba.y));
		Gizmos.DrawLine (new Vector3 (ba.x, ba.y), new Vector3 (aa.x, aa.y));
	}
	
	
	/// <summary>
	/// Gets the transform world scale.
	/// </summary>
	/// <returns>The transform world scale.</returns>
	/// <param name="tran">Tran.</param>
	public static Vector3 GetTransformWorldScale(Transform tran){
		// Multiplies localScale component-wise by each parent's localScale, ignoring rotation:
		// local (2,1,1) under a parent of (3,3,1) gives (6,3,1).
		Transform t = tran;
		Vector3 v = tran.localScale;
		while(t.parent != null ){
			v = new Vector3( v.x * t.parent.localScale.x, v.y * t.parent.localScale.y, v.z * t.parent.localScale.z);
			t = t.parent;
		}
		return v;
	}
	
}
