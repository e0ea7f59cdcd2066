/*
 * Shows the version text. Start switches Photon to offline single-player mode and enables input,
 * then resumes from the JSON combat-field save if it exists or starts a new game otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class UI_Title : MonoBehaviour {
	public Text versionText;

	public void InitTitlePanel(){
		versionText.text = Config.curAPKVer;
	}

	public void BTNCallback_OnStartGame(){
		//single player.
		PhotonNetwork.offlineMode = true;
		PlayerInput.EnableInput();

		string savePath = Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt";
		if(File.Exists(savePath)){
			Runtime_PlayerCombatFieldData playerData = JsonUtility.FromJson<Runtime_PlayerCombatFieldData>(File.ReadAllText(savePath));
			GameStarter.instance.StartGame(playerData);
		}else{
			GameStarter.instance.RestartGame(true);
		}
	}
}
