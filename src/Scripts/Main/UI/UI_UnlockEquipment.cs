/*
 * Queues unlock notices for equipment and passives and shows them one at a time for showTime
 * seconds each, then hides itself when the queue is empty. Deactivating the object stops its
 * coroutines, so OnDisable clears the queue and the flag to let the next notice restart the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UI_UnlockEquipment : MonoBehaviour {
    public Image unlockIcon;
    public Text unlockNameText;
    public Text unlockDesText;
    public float showTime = 2f;

    //loot item id, name, description of each unlock waiting to be shown
    private List<string[]> showList = new List<string[]>();
    private bool isShowing;

    void OnDisable() {
        showList.Clear();
        isShowing = false;
    }

    public void ShowUnlockEquipment(StaticData_EquipItem equipData) {
        AddShow(equipData.itemId, equipData.equipName, equipData.equipDes);
    }

    public void ShowUnlockPassive(StaticData_RolePassiveItem passiveData) {
        AddShow(passiveData.passiveResId, passiveData.passiveName, passiveData.passiveDes);
    }

    void AddShow(int lootItemId, string unlockName, string unlockDes) {
        // The loot id is stored as a string beside the name and description, and turned back into
        // an int when shown.
        showList.Add(new string[] { "" + lootItemId, unlockName, unlockDes });
        // While a loop is already running, the new entry is only queued and that loop picks it up.
        if (!isShowing) {
            StartCoroutine(Do_ShowUnlock());
        }
    }

    IEnumerator Do_ShowUnlock() {
        isShowing = true;
        while (showList.Count > 0) {
            UIUtils.SetImageLootIcon(unlockIcon, StaticDataManager.lootItemLib.GetLootItemById(Fun.GetInt(showList[0][0])), 120);
            unlockNameText.text = showList[0][1];
            unlockDesText.text = showList[0][2];
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_CraftEquip_success");
            yield return new WaitForSeconds(showTime);
            // An entry leaves the queue only after its display time, so entries added meanwhile
            // wait behind it.
            showList.RemoveAt(0);
        }
        gameObject.SetActive(false);
    }
}
