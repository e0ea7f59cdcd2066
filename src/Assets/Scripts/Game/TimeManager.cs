/*
 * Keeps a game-side time scale apart from Unity's: each frame, deltaTime is Time.deltaTime times
 * timeScale. SetTimeScale with a duration reverts to 1 after that many unscaled seconds, so 0.5
 * for 2 seconds halves game time for 2 seconds.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {

	public static TimeManager instance;
	public static float deltaTime;
	public static float timeScale = 1.0f;
	public static float curLife;

	public static void RestoreTimeScale(){
		timeScale = 1.0f;
		curLife = 0f;
	}
	public static void SetTimeScale(float value){
		timeScale = value;
	}
	public static void SetTimeScale(float value,float duration){
		SetTimeScale(value);
		curLife = duration;
	}

	void Awake(){
		instance = this;
		RestoreTimeScale ();
	}

	void Update () {
		deltaTime = Time.deltaTime * timeScale;

		if(curLife > 0){
			// Counted down with unscaled time so slow motion does not stretch its own duration.
			curLife -= Time.deltaTime;
			if(curLife < 0){
				RestoreTimeScale();
			}
		}
	}
}
