/*
 * Animates a text outline and shadow. Each one drifts toward a random offset and colour over a
 * random 5–10 seconds, then picks a new target. Each effect has its own timer, and its alpha fades
 * out and back in over each cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Effect_Text_Outline_Shadow : MonoBehaviour {

	public Shadow otLine;
	public Shadow shadow;

	/// <summary>
	/// Per-cycle outline state: the target, the remaining and starting time, and the per-second
	/// rates that reach the target when the time runs out.
	/// </summary>
	Vector2 targetOutline = Vector2.zero;
	float life;
	float startLife;
	Color targetOutlineColor;
	Vector2 outlineLerpSpeed;
	Vector3 targetOutlineColorSpeed;

	Vector2 targetShadow = Vector2.zero;
	float shadowlife;
	float shadowstartLife;
	Color targetShadowColor;
	Vector2 shadowLerpSpeed;
	Vector3 targetShadowColorSpeed;

	// Update is called once per frame
	void Update () {
		Vector2 outlineDistance = otLine.effectDistance;
		// life starts at 0, so the first frame picks a target right away.
		if (life >= 0) {
			life -= TimeManager.deltaTime;
			if (life <= 0) {
				targetOutline = new Vector2(Random.Range(-100f, 100f),Random.Range(-100f, 100f));
				targetOutlineColor = new Color(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f));
				life = Random.Range(5f, 10f);
				startLife = life;
				// The rate is the distance divided by the duration, so the offset arrives at the
				// target when life reaches zero.
				outlineLerpSpeed = (targetOutline-outlineDistance)/life;
				targetOutlineColorSpeed = new Vector3(targetOutlineColor.r-otLine.effectColor.r,
				                                      targetOutlineColor.g-otLine.effectColor.g,
				                                      targetOutlineColor.b-otLine.effectColor.b)/life;

			}
		}
		outlineDistance += outlineLerpSpeed * TimeManager.deltaTime;
		otLine.effectDistance = outlineDistance;
		// Steps each colour channel by its per-second rate; the change is added without clamping.
		otLine.effectColor = new Color(otLine.effectColor.r + targetOutlineColorSpeed.x * TimeManager.deltaTime,
		                               otLine.effectColor.g + targetOutlineColorSpeed.y * TimeManager.deltaTime,
		                               otLine.effectColor.b + targetOutlineColorSpeed.z * TimeManager.deltaTime);
		// Alpha is 0.5 at a cycle's start and end and 0 halfway through. Example: startLife 8
		// gives 0.5 at life 8, 0 at life 4 and 0.5 at life 0.
		otLine.effectColor = new Color(otLine.effectColor.r,
		                               otLine.effectColor.g,
		                               otLine.effectColor.b,
		                               Mathf.Abs(life - startLife/2)/(startLife/2)*0.5f);

		// The shadow repeats the outline scheme with its own timer, so the two cycles run out of
		// step.
		Vector2 shadowDistance = shadow.effectDistance;
		if (shadowlife >= 0) {
			shadowlife -= TimeManager.deltaTime;
			if (shadowlife <= 0) {
				targetShadow = new Vector2(Random.Range(-100f, 100f),Random.Range(-100f, 100f));
				targetShadowColor = new Color(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f));
				shadowlife = Random.Range(5f, 10f);
				shadowstartLife = shadowlife;
				shadowLerpSpeed = (targetShadow-shadowDistance)/shadowlife;
				targetShadowColorSpeed = new Vector3(targetShadowColor.r-shadow.effectColor.r,
				                                     targetShadowColor.g-shadow.effectColor.g,
				                                     targetShadowColor.b-shadow.effectColor.b)/shadowlife;
				
			}
		}
		shadowDistance += shadowLerpSpeed * TimeManager.deltaTime;
		shadow.effectDistance = shadowDistance;
		shadow.effectColor = new Color(shadow.effectColor.r + targetShadowColorSpeed.x * TimeManager.deltaTime,
		                               shadow.effectColor.g + targetShadowColorSpeed.y * TimeManager.deltaTime,
		                               shadow.effectColor.b + targetShadowColorSpeed.z * TimeManager.deltaTime);
		shadow.effectColor = new Color(shadow.effectColor.r,
		                               shadow.effectColor.g,
		                               shadow.effectColor.b,
		                               Mathf.Abs(shadowlife - shadowstartLife/2)/(shadowstartLife/2)*0.5f);
	}
}
