/*
 * Lazily created singleton that keeps a list of TweenLiteDesc and advances each one on every
 * Update by scaled game time. Each step passes the eased value to onUpdate. When elapsed reaches
 * duration, the tween is removed and onFinished runs. Tween returns its description so the caller
 * can cancel it later with StopTween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//runs the small tweens of the game (hit-back, evade and jump moves) on game time.
public class TweenLiteUtils : MonoBehaviour
{
    static TweenLiteUtils _instance;
    public static TweenLiteUtils instance
    {
        get
        {
            // Created on first access and marked to survive scene loads, so tweens keep running
            // across levels.
            if (_instance == null)
            {
                GameObject go = new GameObject("TweenLiteUtils");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenLiteUtils>();
            }
            return _instance;
        }
    }

    private List<TweenLiteDesc> tweenList = new List<TweenLiteDesc>();

    public TweenLiteDesc Tween(Vector3 from, Vector3 to, float duration, TweenLiteDesc.EaseType ease, Action<Vector3> onUpdate, Action onFinished = null)
    {
        TweenLiteDesc desc = new TweenLiteDesc();
        desc.from = from;
        desc.to = to;
        desc.duration = duration;
        desc.ease = ease;
        desc.onUpdate = onUpdate;
        desc.onFinished = onFinished;
        tweenList.Add(desc);
        return desc;
    }

    public void StopTween(TweenLiteDesc desc)
    {
        tweenList.Remove(desc);
    }

    void Update()
    {
        float dt = Time.deltaTime * TimeManager.timeScale;
        // Walks backwards and rechecks the count, because callbacks may stop tweens and shrink the
        // list in the middle of the loop.
        for (int i = tweenList.Count - 1; i >= 0 && i < tweenList.Count; i--)
        {
            TweenLiteDesc desc = tweenList[i];
            desc.elapsed += dt;
            // onUpdate is called without a null check, so every tween needs one.
            desc.onUpdate(desc.Evaluate());
            // Evaluate clamps t to 1, so the last onUpdate before removal gets the exact end
            // value.
            if (desc.isFinished)
            {
                tweenList.Remove(desc);
                if (desc.onFinished != null)
                {
                    desc.onFinished();
                }
            }
        }
    }
}
