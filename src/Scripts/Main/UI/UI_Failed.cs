/*
 * The failure screen's restart button turns the combat input panel back on, hides this screen and
 * has GameStarter restart the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Failed : MonoBehaviour {
    #region btnCallbacks
    public void OnBTNCallback_Restart() {
        UIManager.instance.combatfieldPanel.inputPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
        GameStarter.instance.RestartGame(true);
    }
    #endregion
}
