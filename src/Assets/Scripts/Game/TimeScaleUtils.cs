/*
 * Sets Unity's Time.timeScale by priority: ScaleTime overrides only at equal or higher priority
 * than the current one, and the scale returns to 1 and priority to default after duration seconds
 * of real time. Update must be called every frame to count that down.
 */
using UnityEngine;

public class TimeScaleUtils  {

	public const int DEFAULT_PIORITY = 0;
	public const int MISSIONFINISHED_PIORITY = 99;
	public const int PAUSE_PIORITY = 999;

	public static float curScale;
	public static int curScalePiority = DEFAULT_PIORITY;

	private static float curLife = 0;

	private static float lastRealTime = 0;

	public static void SetTimeScale(float scale){
		Time.timeScale = scale;
	}

	public static void Update(){
		// Real seconds since the previous Update, so the countdown ignores Time.timeScale.
		float d = Time.realtimeSinceStartup - lastRealTime;
		if(curLife > 0){
			curLife -= d;
			if(curLife <= 0){
				RestoreTimeScale();
			}
		}

		lastRealTime = Time.realtimeSinceStartup;
	}

	public static void ScaleTime(float s,float duration,int priority){
		// Pause (999) overrides mission finished (99), which overrides default (0); a lower
		// priority is ignored.
		if(priority >= curScalePiority){
			curScale = s;
			SetTimeScale(curScale);
			curScalePiority = priority;
			curLife = duration;
		}
	}

	public static void StopScaleTime(){
		RestoreTimeScale();
	}

	public static void RestoreTimeScale(){
		curLife = 0;
		SetTimeScale(1.0f);

		curScalePiority = DEFAULT_PIORITY;
	}

}
