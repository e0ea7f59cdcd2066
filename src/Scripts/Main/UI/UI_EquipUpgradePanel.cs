/*
 * Equipment upgrade screen. OpenEquipUpgradePanel fills one card per equipment in the table, and
 * selecting a card calls ShowItemUpgradePanel. That method shows the confirm panel with either an
 * unlock button for a locked equipment type or an upgrade button with the materials for the next
 * level. The button callbacks check the cost, spend materials or soul, and save the data. They
 * then rebuild both the list and the confirm panel so both show the new state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_EquipUpgradePanel : MonoBehaviour {
    public Transform equipItemRoot;
    public UI_EquipUpgrade_Item equipItemPrefab;
    public List<UI_EquipUpgrade_Item> equipItemList = new List<UI_EquipUpgrade_Item>();

    public GameObject equipUpgradeConfirmPanel;
    public UI_EquipUpgrade_Item upgradeConfirmItem;
    public Transform itemIconRoot;
    public GameObject upgradeBTN;
    public GameObject unlockBTN;
    public Text unlockPriceText;
    public Text hintText;

    private StaticData_EquipItem curEquipData;
    private List<UI_LootItemIcon> upgradeItems = new List<UI_LootItemIcon>();

    /// <summary>
    /// Cards are pooled in equipItemList: new ones are made only when the list is shorter than the
    /// table, and spare ones are cleared and hidden.
    /// </summary>
    public void OpenEquipUpgradePanel() {
        StaticData_EquipItem[] equipList = StaticDataManager.equipmentLib.equipList;
        for (int i = 0; i < equipList.Length; i++) {
            if (i >= equipItemList.Count) {
                UI_EquipUpgrade_Item tItem = Instantiate(equipItemPrefab);
                tItem.transform.SetParent(equipItemRoot);
                tItem.transform.localScale = Vector3.one;
                equipItemList.Add(tItem);
            }
            // Passing the same level twice leaves the card without a "> next" part.
            int level = RuntimeDataManager.equipData.GetEquipLevel(equipList[i].equipId);
            equipItemList[i].gameObject.SetActive(true);
            equipItemList[i].Update_EquipUpgradeItem(equipList[i], level, level, string.Empty, true);
        }
        for (int i = equipList.Length; i < equipItemList.Count; i++) {
            equipItemList[i].Dispose_EquipUpgradeItem();
            equipItemList[i].gameObject.SetActive(false);
        }
        equipUpgradeConfirmPanel.SetActive(false);
    }

    public void ShowItemUpgradePanel(StaticData_EquipItem equipData) {
        curEquipData = equipData;
        // Material icons from the item shown before go back to the object pool first, so repeated
        // calls do not stack icons.
        for (int i = 0; i < upgradeItems.Count; i++) {
            ObjectPool.instance.RecycleObject(upgradeItems[i].transform);
        }
        upgradeItems.Clear();

        equipUpgradeConfirmPanel.SetActive(true);
        hintText.text = string.Empty;
        int curLevel = RuntimeDataManager.equipData.GetEquipLevel(equipData.equipId);
        //the per-level arrays hold levels 0..cap-1
        bool isMaxLevel = curLevel >= Config.EQUIPMENT_UPGRADELEVEL_CAP - 1;
        bool typeLocked = RuntimeDataManager.equipData.GetEquipTypeLocked(equipData.equipType);
        // At max level the card gets the same level twice, so no next level is drawn.
        upgradeConfirmItem.Update_EquipUpgradeItem(equipData, curLevel, isMaxLevel ? curLevel : curLevel + 1, string.Empty, true);

        // Unlock is offered only if a price is configured for the type; a locked type with no
        // price shows neither button.
        unlockBTN.SetActive(typeLocked && Config.EQUIPMENT_UNLOCKPRICE.ContainsKey(equipData.equipType));
        upgradeBTN.SetActive(!typeLocked && !isMaxLevel);
        if (unlockBTN.activeSelf) {
            // Shows the player's current soul against the raw price text.
            unlockPriceText.text = CombatFieldInfo.instance.mainPlayer.soul + "/" + Config.EQUIPMENT_UNLOCKPRICE[equipData.equipType];
        }
        if (upgradeBTN.activeSelf) {
            // The entry at the current level is the cost of the next upgrade, written as
            // "[id:count][id:count]", e.g. "[101:3][102:1]".
            string[] needMaterials = DataUtils.SplitStringToStringList(equipData.upgradeMaterialList[curLevel]);
            for (int i = 0; i < needMaterials.Length; i++) {
                string[] needInfo = needMaterials[i].Split(':');
                UI_LootItemIcon uiIcon = UIUtils.GetLootItem();
                uiIcon.UpdateLootItem(Fun.GetInt(needInfo[0]), true, Fun.GetInt(needInfo[1]));
                uiIcon.transform.SetParent(itemIconRoot);
                uiIcon.transform.localScale = Vector3.one;
                upgradeItems.Add(uiIcon);
            }
        } else if (isMaxLevel) {
            hintText.text = StaticDataManager.languageLib.GetLanaguage("uiText_Equip_MaxLevel");
        }
    }

    /// <summary>
    /// Shared failure path: shows a localized hint in the confirm panel and plays the error sound.
    /// </summary>
    void ShowFailHint(string languageKey) {
        hintText.text = StaticDataManager.languageLib.GetLanaguage(languageKey);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
    }

    public void BTNCallback_OnUpgrade() {
        // The level is read again here instead of relying on what the panel showed.
        int curLevel = RuntimeDataManager.equipData.GetEquipLevel(curEquipData.equipId);
        if (curLevel >= Config.EQUIPMENT_UPGRADELEVEL_CAP - 1) {
            ShowFailHint("uiText_Equip_MaxLevel");
            return;
        }
        string[] needMaterials = DataUtils.SplitStringToStringList(curEquipData.upgradeMaterialList[curLevel]);
        List<Vec2> addedMaterialList = new List<Vec2>();
        // Every material is checked before any is spent, and the first shortfall returns with
        // nothing taken.
        for (int i = 0; i < needMaterials.Length; i++) {
            string[] needInfo = needMaterials[i].Split(':');
            int itemId = Fun.GetInt(needInfo[0]);
            int needCount = Fun.GetInt(needInfo[1]);
            if (RuntimeDataManager.resouceItemData.GetResourceCount(itemId) < needCount) {
                ShowFailHint("uiText_Equip_NotEnoughMaterial");
                return;
            }
            // Counts are stored negative so the whole cost goes through the single AddResource
            // call below.
            addedMaterialList.Add(new Vec2(itemId, -needCount));
        }
        RuntimeDataManager.resouceItemData.AddResource(addedMaterialList);
        RuntimeDataManager.equipData.Equip_LevelUp(curEquipData.equipId);
        RuntimeDataManager.UpdateUserData(false, false, true, true, false, false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_CraftEquip_success");
        // Rebuilds the list and then the confirm panel so both show the new level and next cost;
        // ShowItemUpgradePanel also recycles the old icons.
        OpenEquipUpgradePanel();
        ShowItemUpgradePanel(curEquipData);
    }

    public void BTNCallback_OnUnlock() {
        // The price text is parsed here, and text that does not parse gives a price of 0.
        int price = Fun.GetInt(Config.EQUIPMENT_UNLOCKPRICE[curEquipData.equipType]);
        int curSoul = CombatFieldInfo.instance.mainPlayer.soul;
        if (curSoul < price) {
            ShowFailHint("uiText_Equip_NotEnoughSoul");
            return;
        }
        curSoul -= price;
        // Soul is set both on the live player and in the world data so the two agree.
        CombatFieldInfo.instance.mainPlayer.SetSoul(curSoul);
        RuntimeDataManager.worldData.SetCurSoul(curSoul, true);
        RuntimeDataManager.equipData.UnlockEquipType(curEquipData.equipType);
        RuntimeDataManager.UpdateUserData(false, true, false, false, false, false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_CraftEquip_success");
        OpenEquipUpgradePanel();
        ShowItemUpgradePanel(curEquipData);
    }

    public void BTNCallback_OnCloseUpgradePanel() {
        equipUpgradeConfirmPanel.SetActive(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    public void BTNCallback_OnClose() {
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
