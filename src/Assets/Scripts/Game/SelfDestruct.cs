/*
 * Waits selfdestruct_in seconds after each enable, then hands the object back to ObjectPool for
 * reuse; deactivating it earlier stops the timer.
 */
using UnityEngine;
using System.Collections;

public class SelfDestruct : MonoBehaviour {
    public float selfdestruct_in = 4f;

    void OnEnable () {
        StartCoroutine(DestroyDelay());
    }

    IEnumerator DestroyDelay() {
        yield return new WaitForSeconds(selfdestruct_in);

        if(ObjectPool.instance != null){
            ObjectPool.instance.RecycleObject(transform);
        }else{
            Destroy(gameObject);
        }
    }

}
