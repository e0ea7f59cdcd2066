/*
 * Shows a boss's name and its Resources-loaded portrait, then returns to the combat field after
 * showTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UI_ShowBoss : MonoBehaviour {
    public Image bossPortrait;
    public Text bossNameText;
    public float showTime = 2f;

    public void UpdateShowBoss(StaticData_RoleItem bossData) {
        bossNameText.text = bossData.roleName;
        bossPortrait.sprite = Resources.Load(bossData.bossPortraitPath, typeof(Sprite)) as Sprite;
        // This keeps an earlier call's timer from closing the panel early.
        StopAllCoroutines();
        StartCoroutine(Do_AutoClose());
    }

    IEnumerator Do_AutoClose() {
        yield return new WaitForSeconds(showTime);
        BTNCallback_OnClose();
    }

    public void BTNCallback_OnClose() {
        UIManager.instance.ShowUI_CombatField();
    }
}
