/*
 * Clears the live particles of the child particle systems each time this object is enabled or
 * disabled, so a reused buff effect starts without old particles.
 */
using UnityEngine;

public class BuffStartCleaner : MonoBehaviour {



    void OnEnable()
    {
        ParticleSystem[] effs = gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < effs.Length; i++)
        {
            effs[i].Clear();
        }
    }

    void OnDisable()
    {
        ParticleSystem[] effs = gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < effs.Length; i++)
        {
            effs[i].Clear();
        }
    }
}
