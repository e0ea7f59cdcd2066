/*
 * Row showing one passive's name and description; UpdatePassiveItem just sets the two texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfo_Detail_PassiveItem : MonoBehaviour {
    public Text passiveNameText;
    public Text passiveDesText;

    public void UpdatePassiveItem(string passiveName, string passiveDes) {
        passiveNameText.text = passiveName;
        passiveDesText.text = passiveDes;
    }
}
