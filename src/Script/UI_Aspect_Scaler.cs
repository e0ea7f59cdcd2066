/*
 * Below about 16:9, scales the object by aspect ratio so that a 4:3 screen gets exactly minScale.
 */
using UnityEngine;

public class UI_Aspect_Scaler : MonoBehaviour {
	public float minScale = 1f;
	void OnEnable () {
		if ((Screen.width*1f/Screen.height) < 1.7f) {
			float scaleX = (16/9f)*minScale/(4/3f);
			float scaleY = (Screen.width*1f/Screen.height)*scaleX/(16/9f);
			transform.localScale = Vector3.one * scaleY;
		}
	}
}
