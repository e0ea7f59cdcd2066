/*
 * Compares a looted equipment item with what the main player wears in the same slot: armor against
 * armor, anything else against the weapon. Both cards are drawn at their own levels without lock
 * display, and a text lists each stat difference as new minus current.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Controller_EquipmentCompare : MonoBehaviour {
    public UI_EquipUpgrade_Item newEquipInfo;
    public UI_EquipUpgrade_Item curEquipInfo;
    public Text compareText;

    public void UpdateEquipmentCompare(StaticData_LootItem lootData, string enchant) {
        CombatRole_Player player = CombatFieldInfo.instance.mainPlayer;
        // The loot item's param1 holds the equipment id.
        StaticData_EquipItem newEquip = StaticDataManager.equipmentLib.GetEquipmentById(Fun.GetInt(lootData.param1));
        int newLevel = RuntimeDataManager.equipData.GetEquipLevel(newEquip.equipId);
        bool isArmor = newEquip.equipType == EnumDefine.ENUM_EquipType.E_Armor;
        StaticData_EquipItem curEquip = isArmor ? player.equipManager.armorData : player.equipManager.weaponData;
        int curLevel = isArmor ? player.equipManager.armorLevel : player.equipManager.wpnLevel;

        newEquipInfo.Update_EquipUpgradeItem(newEquip, newLevel, newLevel, enchant, false);
        curEquipInfo.Update_EquipUpgradeItem(curEquip, curLevel, curLevel, isArmor ? player.equipManager.armorEnchant : player.equipManager.wpnEnchant, false);

        // Example: new HP 30 against current 25 gives "HP +5", equal ATK gives no line, and DEF 4
        // against 6 gives "DEF -2".
        compareText.text = GetCompareLine("HP", newEquip.baseHP[newLevel] - curEquip.baseHP[curLevel])
            + GetCompareLine("ATK", newEquip.baseAtk[newLevel] - curEquip.baseAtk[curLevel])
            + GetCompareLine("DEF", newEquip.baseDef[newLevel] - curEquip.baseDef[curLevel])
            + GetCompareLine("CRIT", newEquip.baseCrit[newLevel] - curEquip.baseCrit[curLevel]);
    }

    string GetCompareLine(string attrName, int diff) {
        if (diff == 0) {
            return string.Empty;
        }
        return attrName + (diff > 0 ? " +" : " ") + diff + "\n";
    }
}
