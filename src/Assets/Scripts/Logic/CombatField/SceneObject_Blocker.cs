/*
 * Opens or closes a blocker: sets the flag, optionally plays Close or Open once, and optionally
 * recalculates the box and registers or unregisters it with CombatFieldInfo.
 */
using UnityEngine;

public class SceneObject_Blocker : MonoBehaviour {
	public BodyPart bodyPart;
	public Spine.Unity.SkeletonAnimation aniController;
	public bool isBlocking;

	public void SetBlockerActive(bool value, bool isPlayAnim, bool isUpdateZone){
		isBlocking = value;
		if (isPlayAnim) {
			aniController.state.SetAnimation (0, value ? "Close" : "Open", false);
		}
		if (isUpdateZone) {
			bodyPart.ReCalculateBox ();
			if (value) {
				CombatFieldInfo.instance.AddBlocker (bodyPart);
			} else {
				CombatFieldInfo.instance.RemoveBlocker (bodyPart);
			}
		}
	}
}
