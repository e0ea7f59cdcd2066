/*
 * Base class for loaded data tables; the default InitGameData only logs dataName.
 */
using UnityEngine;

public class GameData {
	public string dataName;

	public virtual void InitGameData(){
		Debug.Log("Init game data : " + dataName);
	}
}
