/*
 * Switches the multiplayer screen between its connection-status view and its room view. It turns
 * Photon's offline mode off on entering the room and back on when the screen is closed.
 */
using UnityEngine;

public class UI_MultiPlay : MonoBehaviour {
	public UI_MultiPlay_Status multiPlay_status;
	public UI_MultiPlay_Room multiPlay_room;

	public void ShowMultiPlay_Status(){
		multiPlay_status.gameObject.SetActive(true);
		multiPlay_room.gameObject.SetActive(false);
	}

	public void ShowMultiPlay_Room(){
		PhotonNetwork.offlineMode = false;
		multiPlay_status.gameObject.SetActive(false);
		multiPlay_room.gameObject.SetActive(true);
		
		multiPlay_room.ShowRoomInfo();
	}

	public void BTNCallback_OnClose(){
		PhotonNetwork.offlineMode = true;
		UIManager.instance.ShowUI_CombatField();
		PlayerInput.EnableInput();
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}

}
