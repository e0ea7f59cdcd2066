using UnityEngine;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using DEngine;
using Dest.Math;

/// <summary>
/// Holds the Spine animation, the body boxes and the top point of an active object.
/// </summary>
public class ActiveObject_ModelManager : MonoBehaviour {
	public ActiveObject_Base objOwner;
	public Spine.Unity.SkeletonAnimation aniController;
	public Transform topPoint;
	public BodyPart bodyBox;
	public BodyPart bodySize;
	public bool isBlocker;

	Renderer[] renderList;

	/// <summary>
	/// Sets the owner.
	/// </summary>
	/// <param name="o">O.</param>
	public virtual void SetOwner(ActiveObject_Base o){
		objOwner = o;
		renderList = transform.GetComponentsInChildren<Renderer> ();

		// reset body box
		bodyBox.rootTrans = bodyBox.transform;
		bodySize.rootTrans = objOwner.transform;

		bodyBox.ResetBodyBox ();
		bodySize.ResetBodyBox ();
		// if no topPoint , set the default
		if (topPoint == null) {
			topPoint = transform;
		}
	}

	/// <summary>
	/// Raises the Y changed.
	/// </summary>
	/// <param name="y">The y coordinate.</param>
	public void OnYChanged(float y){
		for (int i = 0; i < renderList.Length; i++) {
		}
		// z is set to the owner's current y, so depth order follows vertical position.
		objOwner.transform.position = new Vector3 (objOwner.transform.position.x, objOwner.transform.position.y, objOwner.transform.position.y);
	}

	/// <summary>
	/// Recalculates the body box.
	/// </summary>
	/// <param name="isBodyBox">If set to <c>true</c> is body box.</param>
	/// <param name="isBodySize">If set to <c>true</c> is body size.</param>
	public void RecalculateBodyBox(bool isBodyBox = true, bool isBodySize = true){
		if (isBodyBox) {
			bodyBox.ReCalculateBox ();
		}
		if (isBodySize) {
			bodySize.ReCalculateBox ();
		}

	}

	void OnDrawGizmos () 
	{
		if (this.gameObject.activeInHierarchy) {
			// Boxes are recalculated on every gizmo draw so they follow edits in the scene.
			RecalculateBodyBox (true, true);
			MathLibUtils.DrawBox (ref bodyBox.bodyBox, Color.green);
			MathLibUtils.DrawBox (ref bodySize.bodyBox, Color.yellow);
		}
	}
}
