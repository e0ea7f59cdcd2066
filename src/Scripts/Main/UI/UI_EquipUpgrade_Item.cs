/*
 * One equipment card, used in the upgrade list, the upgrade confirm panel and the equipment
 * compare view. Update_EquipUpgradeItem stores the data and draws one of two forms. When lock
 * display is asked and the equipment is locked, it draws a hidden "???" card. Otherwise it draws
 * the name, level, stats and enchant text, in "current > next" form when showLevel differs from
 * curLevel. Selecting the card opens the upgrade panel for it unless the equipment is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EquipUpgrade_Item : MonoBehaviour {
    public Image equipBGIcon;
    public Image equipIcon;
    public Text equipNameText;
    public Text equipLevelText;
    public Text equipAttrText;
    public Text equipEnchantText;
    public Text equipLockDesText;
    public GameObject lockGO;

    [HideInInspector] public StaticData_EquipItem curData;

    public void Update_EquipUpgradeItem(StaticData_EquipItem equipData, int curLevel, int showLevel, string enchant, bool isShowLock) {
        curData = equipData;
        bool locked = isShowLock && RuntimeDataManager.equipData.GetEquipLocked(equipData.equipId);
        StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(equipData.itemId);

        equipLockDesText.gameObject.SetActive(locked);
        equipAttrText.gameObject.SetActive(!locked);
        // The lock icon also shows on an unlocked item whose type is still locked, while its stats
        // stay visible.
        lockGO.SetActive(locked || (isShowLock && RuntimeDataManager.equipData.GetEquipTypeLocked(equipData.equipType)));
        if (locked) {
            equipNameText.text = "???";
            equipLevelText.text = string.Empty;
            equipEnchantText.text = string.Empty;
            equipLockDesText.text = equipData.lockDes;
            equipBGIcon.sprite = UIUtils.GetItemBGIconSprite(0);
            equipIcon.sprite = UIUtils.GetItemIconSprite("equipIcon_unkown");
            return;
        }

        equipNameText.text = equipData.equipName;
        // Levels are 0-based and shown 1-based: curLevel 2 with showLevel 3 gives "Lv.3 > Lv.4".
        equipLevelText.text = "Lv." + (curLevel + 1) + (showLevel != curLevel ? " > Lv." + (showLevel + 1) : string.Empty);
        equipBGIcon.sprite = UIUtils.GetItemBGIconSprite(lootItem.iconRareLv);
        UIUtils.SetImageLootIcon(equipIcon, lootItem, 80);

        equipAttrText.text = GetAttrLine("HP", equipData.baseHP, curLevel, showLevel)
            + GetAttrLine("ATK", equipData.baseAtk, curLevel, showLevel)
            + GetAttrLine("DEF", equipData.baseDef, curLevel, showLevel)
            + GetAttrLine("CRIT", equipData.baseCrit, curLevel, showLevel)
            + GetAttrLine("SPD", equipData.baseSpeed, curLevel, showLevel)
            + GetAttrLine("CD", equipData.baseCooldown, curLevel, showLevel);

        //enchant looks like [ATTR:E_BaseATK:2]...
        equipEnchantText.text = string.Empty;
        if (!string.IsNullOrEmpty(enchant)) {
            string[] enchantStrArr = DataUtils.SplitStringToStringList(enchant);
            for (int i = 0; i < enchantStrArr.Length; i++) {
                string[] strSplitArr = enchantStrArr[i].Split(':');
                // The second and third fields are the attribute and the amount:
                // "[ATTR:E_BaseATK:2]" shows "E_BaseATK +2".
                equipEnchantText.text += strSplitArr[1] + " +" + strSplitArr[2] + "\n";
            }
        }
    }

    string GetAttrLine(string attrName, int[] values, int curLevel, int showLevel) {
        // A stat that is 0 on both levels is left out; a change from 0 to 5 still shows "HP 0 >
        // 5".
        if (values[curLevel] == 0 && values[showLevel] == 0) {
            return string.Empty;
        }
        return attrName + " " + values[curLevel] + (showLevel != curLevel ? " > " + values[showLevel] : string.Empty) + "\n";
    }

    public void Dispose_EquipUpgradeItem() {
        // Called on hidden spare cards so they no longer point at equipment data.
        curData = null;
    }

    public void OnBTNCallback_Select() {
        // Only the equipment's own lock blocks selection; a card whose type is locked still opens
        // the panel, which then offers the unlock.
        if (RuntimeDataManager.equipData.GetEquipLocked(curData.equipId)) {
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
            return;
        }
        UIManager.instance.equipUpgradepanel.ShowItemUpgradePanel(curData);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }
}
