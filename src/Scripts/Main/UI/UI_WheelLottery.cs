/*
 * Runs a one-spin prize wheel. Prizes are rolled from the normal chest's loot-weight entry and
 * shown as pooled icons spaced evenly around the wheel. A spin picks one prize at random, turns
 * the wheel and grants that prize to the main player as many times as its count. Init_WheelLottery
 * recycles the old icons and resets the wheel, the hint and the spin flag, so it must run before
 * each use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_WheelLottery : MonoBehaviour {
    public Transform wheelRoot;
    public Transform prizeIconRoot;
    public Text hintText;

    /// <summary>
    /// Each entry holds a loot item id in x and a count in y.
    /// </summary>
    private List<Vector2> prizeList = new List<Vector2>();
    private List<UI_LootItemIcon> prizeIcons = new List<UI_LootItemIcon>();
    private bool isSpun;

    public void Init_WheelLottery() {
        for (int i = 0; i < prizeIcons.Count; i++) {
            ObjectPool.instance.RecycleObject(prizeIcons[i].transform);
        }
        prizeIcons.Clear();

        //the prizes are rolled like a normal chest's loot
        StaticData_LootWeightItem lootItem = StaticDataManager.lootWeightLib.GetLootWeightItemById(Config.CHEST_LOOTID_NORMAL_01);
        prizeList = StaticDataManager.lootItemLib.GetRandomItems(lootItem.staticStr, lootItem.randStr, lootItem.GetLootValue(), lootItem.adjustLootLevel);
        for (int i = 0; i < prizeList.Count; i++) {
            UI_LootItemIcon uiIcon = UIUtils.GetLootItem();
            uiIcon.UpdateLootItemHas((int)prizeList[i].x, true, (int)prizeList[i].y);
            uiIcon.transform.SetParent(prizeIconRoot);
            uiIcon.transform.localScale = Vector3.one;
            // Icon i of n is turned by -360*i/n degrees. Example: the third of 8 (i = 2) sits at
            // -90.
            uiIcon.transform.localEulerAngles = new Vector3(0, 0, -360f * i / prizeList.Count);
            prizeIcons.Add(uiIcon);
        }
        wheelRoot.localEulerAngles = Vector3.zero;
        hintText.text = StaticDataManager.languageLib.GetLanaguage("uiText_WheelLottery_Spin");
        isSpun = false;
    }

    public void BTNCallback_Spin() {
        if (isSpun) {
            hintText.text = StaticDataManager.languageLib.GetLanaguage("uiText_WheelLottery_Used");
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
            return;
        }
        isSpun = true;
        // With no prizes, Range(0,0) gives 0 and the prizeList[0] access below throws.
        int idx = Random.Range(0, prizeList.Count);
        // Example: idx 2 of 8 sets the wheel to 90 degrees, the negative of that prize icon's
        // angle.
        wheelRoot.localEulerAngles = new Vector3(0, 0, 360f * idx / prizeList.Count);
        StaticData_LootItem prize = StaticDataManager.lootItemLib.GetLootItemById((int)prizeList[idx].x);
        hintText.text = prize.itemName + " x" + prizeList[idx].y;
        // The prize is granted once per loop pass, e.g. three calls for y = 3.
        for (int i = 0; i < prizeList[idx].y; i++) {
            CombatFieldUtils.ActiveLootItemForRole(CombatFieldInfo.instance.mainPlayer, prize, string.Empty, string.Empty);
        }
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_CraftEquip_success");
    }

    public void BTNCallback_OnClose() {
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
