/*
 * Spawner settings; GetSpawnRole picks uniformly from roleList and throws on an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneEdit_Spawner : MonoBehaviour {
	public int countMin = 1;
	public int countMax = 2;
	public Rect spawnRange = new Rect(-1, -1, 2, 2);
	public List<SceneEdit_Role> roleList = new List<SceneEdit_Role>();

	public SceneEdit_Role GetSpawnRole(){
		return roleList [Random.Range (0, roleList.Count)];
	}
}
