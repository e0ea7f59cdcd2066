/*
 * Shows either the direction or the treasure icon, never both; the direction icon is turned about
 * Z to the angle of dir, e.g. (0,1) gives 90 degrees.
 */
using UnityEngine;

public class CombatField_LeaveHintItem : MonoBehaviour {
	public GameObject directionIcon;
	public GameObject treasureIcon;

	public void ShowDirectionIcon(Vector2 dir){
		directionIcon.SetActive (true);
		treasureIcon.SetActive (false);
		directionIcon.transform.localEulerAngles = new Vector3 (0, 0, Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg);
	}

	public void ShowTreasureIcon(){
		directionIcon.SetActive (false);
		treasureIcon.SetActive (true);
	}
}
