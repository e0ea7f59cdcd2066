using UnityEngine;

// a trap placed in the scene: its box is this object's scale
public class SceneEdit_Trap : MonoBehaviour {
	public string resPath;

	public void SetSpawnedTrap(TrapEmitter trap){
		trap.transform.localScale = transform.localScale;
	}
}
