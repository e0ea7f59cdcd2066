/*
 * Provides combat camera feedback: a zoom punch on hits that eases back out, a boss-finish object
 * toggle and a random positional shake. HitRoleScale shrinks orthographicSize and arms a
 * two-second delay. Update counts that delay down, then grows the size back by one unit per second
 * up to 4.8. Only one shake coroutine runs at a time, jittering the combat camera's local
 * position.
 */
using UnityEngine;
using System.Collections;

public class CameraEffectControl : MonoBehaviour {

    public Camera curCamera;

    public GameObject bossFinishGO;

    float delay;
    float lastScaletime;

    IEnumerator shakeCamera;
    Vector3 cameraLocalPos;

	// Update is called once per frame
	void Update () {
        if (delay > 0)
            delay -= TimeManager.deltaTime;
        else
        {
            float orthoSize = curCamera.orthographicSize;
            if (orthoSize < 4.8f)
            {
                orthoSize = Mathf.Min(orthoSize + TimeManager.deltaTime, 4.8f);
                curCamera.orthographicSize = orthoSize;
            }
        }
    }

    public void HitRoleScale()
    {
        // Hits are throttled to one per 0.1 seconds of Time.time. Each hit shrinks the size by
        // 0.075 down to 3.8, so going from 4.8 to the floor takes 14 hits.
        if (Time.time > lastScaletime + 0.1f)
        {
            float orthoSize = curCamera.orthographicSize;
            orthoSize = Mathf.Max(orthoSize - 0.075f,3.8f);
            curCamera.orthographicSize = orthoSize;
            delay = 2f;

            lastScaletime = Time.time;
        }
    }

    public void ShowBossFinish()
    {
        bossFinishGO.gameObject.SetActive(true);
    }

    public void StartCameraShake(float x, float y, float duration)
    {
        if (shakeCamera != null)
        {
            // A running shake is stopped and the camera is put back on its saved base first, so
            // the new shake does not record a shaken position as its base.
            StopCoroutine(shakeCamera);
            CameraManager.instance.combatCamera.transform.localPosition = cameraLocalPos;
        }
        shakeCamera = CameraShakeDelay(x, y, duration);
        StartCoroutine(shakeCamera);
    }

    IEnumerator CameraShakeDelay(float x, float y, float duration)
    {
        cameraLocalPos = CameraManager.instance.combatCamera.transform.localPosition;
        while (duration > 0)
        {
            duration -= TimeManager.deltaTime;
            // With a zero deltaTime the camera stays put, though the frame still runs.
            if (TimeManager.deltaTime > 0)
            {
                CameraManager.instance.combatCamera.transform.localPosition = cameraLocalPos + new Vector3(Random.Range(-x, x), Random.Range(-y, y), 0);
            }
            yield return null;
        }
        CameraManager.instance.combatCamera.transform.localPosition = cameraLocalPos;

        shakeCamera = null;
    }
}
