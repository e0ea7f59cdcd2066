using UnityEngine;

// an active object placed in the scene, spawned by the master when its zone starts
public class SceneEdit_ActiveObject : MonoBehaviour {
	public string resPath;

	// a locker opens the blocker placed under it
	public void SetSpawnedActiveObject(ActiveObject_Base obj){
		ActiveObject_Locker locker = obj.GetComponent<ActiveObject_Locker> ();
		if (locker != null) {
			locker.SetBlocker (GetComponentInChildren<SceneObject_Blocker> ());
		}
	}
}
