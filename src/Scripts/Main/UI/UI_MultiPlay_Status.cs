/*
 * Each frame writes Photon's detailed connection state under a "Connecting" line.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MultiPlay_Status : MonoBehaviour {
	public Text statusText;

	void Update(){
		Update_Status_Text("Connecting ... \n" + PhotonNetwork.connectionStateDetailed);
	}

	public void Update_Status_Text(string value){
		statusText.text = value;
	}
}
