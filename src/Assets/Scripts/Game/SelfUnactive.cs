/*
 * Deactivates its own GameObject selfdestruct_in seconds after each enable, without pooling or
 * destroying it.
 */
using UnityEngine;
using System.Collections;

public class SelfUnactive : MonoBehaviour {

    public float selfdestruct_in = 4f;

    void OnEnable () {
        StartCoroutine(DestroyDelay());
    }
    
    IEnumerator DestroyDelay() {
        yield return new WaitForSeconds(selfdestruct_in);
        gameObject.SetActive(false);
    }
}
