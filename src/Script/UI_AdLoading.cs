/*
 * Ten-second timeout for an ad load. Init_ADLoading restarts the timer and sets the owner; when it
 * expires, Update reports an unfinished ad to a single-item or chest owner once.
 */
using UnityEngine;

public class UI_AdLoading : MonoBehaviour {
	ActiveObject_Base owner;
	float delay = 10;
	public void Init_ADLoading(ActiveObject_Base activeObj) {
		delay = 10;
		owner = activeObj;
	}
	void Update() {
		// The timer goes negative after firing, which stops the countdown.
		if (delay >= 0) {
			delay -= Time.deltaTime;
			if (delay <= 0 && owner != null) {
				if (owner is ActiveObject_SingleItem) {
					owner.GetComponent<ActiveObject_SingleItem>().OnVundleAdFinished(false);
				}
				if (owner is ActiveObject_Chest) {
					owner.GetComponent<ActiveObject_Chest>().OnVundleAdFinished(false);
				}
			}
		}
	}
}
