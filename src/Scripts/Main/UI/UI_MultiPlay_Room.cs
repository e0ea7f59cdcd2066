/*
 * Shows the room's first two player names and offers the start button only to the master client.
 * Once a second player has joined, the master tells every client through an RPC to begin.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MultiPlay_Room : MonoBehaviour {

	public Text player1Name;
	public Text player2Name;
	public GameObject startBTN;


	public void ShowRoomInfo(){
		player1Name.text = PhotonNetwork.playerList[0].NickName;
		// A room with one player shows "EMPTY" in the second slot.
		player2Name.text = PhotonNetwork.playerList.Length > 1 ? PhotonNetwork.playerList[1].NickName : "EMPTY";
		startBTN.SetActive(PhotonNetwork.isMasterClient);
	}

	public void BTNCallback_StartMultiPlay(){
		if(PhotonNetwork.playerList.Length > 1){
			OnStartMultiplay();
		}else{
			Debug.Log("Multiplay can't be started below 2 players. Please wait for a player to join.");
		}
	}

	public void OnStartMultiplay(){
		if(PhotonNetwork.isMasterClient){
			MultiPlay_Logic.instance.photonView.RPC("OnStartMultiPlay", PhotonTargets.All);
		}
	}
}
