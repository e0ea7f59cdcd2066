/*
 * Equips one weapon and one armour on a role and turns them into skills, skin and attribute
 * bonuses. EquipWeapon and EquipArmor first remove the skills the previous piece granted. They
 * then load the new record and the player's upgrade level for it, update the model, and grant that
 * level's skills with the given last skill time. Finally they ask the role to recalculate its
 * attributes. AddEquipAttr adds both pieces' stats and enchant bonuses into a RoleAttribute and
 * collects defence separately in baseDef.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

//the weapon and armour a role wears, at the level the player upgraded them to, with their enchants.
[System.Serializable]
public class RoleEquipManager
{
    public StaticData_EquipItem weaponData;
    public int wpnLevel;
    public string wpnEnchant;
    public StaticData_EquipItem armorData;
    public int armorLevel;
    public string armorEnchant;
    //the defence of the equipment, added to the role's own by the damage rule.
    public float baseDef;

    /// <summary>
    /// Skills granted by the current weapon, kept so the next EquipWeapon removes exactly these.
    /// </summary>
    private List<int> wpnSkillList = new List<int>();
    /// <summary>
    /// Skill granted by the current armour; 0 means none, which is why EquipArmor removes it only
    /// when positive.
    /// </summary>
    private int armorSkillId;

    public void EquipWeapon(CombatRole role, int equipId, string enchant, float lastSkillTime)
    {
        for (int i = 0; i < wpnSkillList.Count; i++)
        {
            role.RemoveSkill(wpnSkillList[i]);
        }
        wpnSkillList.Clear();
        weaponData = StaticDataManager.equipmentLib.GetEquipmentById(equipId);
        wpnLevel = RuntimeDataManager.equipData.GetEquipLevel(equipId);
        wpnEnchant = enchant;

        // The weapon's equipType is used as the id of its animation set, whose common skills every
        // weapon of that type grants.
        StaticData_WeaponAnimItem wpnAnim = StaticDataManager.weaponAnimLib.GetWeaponAnimById(weaponData.equipType);
        role.modelManager.aniManager.SetWeaponAnim(wpnAnim);
        role.modelManager.SetWeaponSkin(weaponData.skin);
        wpnSkillList.AddRange(wpnAnim.commonSkillId);
        // skillDataList is indexed by upgrade level; a null entry means that level grants no extra
        // skill.
        if (weaponData.skillDataList[wpnLevel] != null)
        {
            wpnSkillList.Add(weaponData.skillDataList[wpnLevel].skillId);
        }
        for (int i = 0; i < wpnSkillList.Count; i++)
        {
            role.AddNewSkill(wpnSkillList[i], lastSkillTime);
        }
        // An idle role re-enters idle so that state starts over under the animation set just
        // applied.
        if (role.roleStateMachine.IsInState(role.roleStateMachine.idleState))
        {
            role.roleStateMachine.idleState.Enter();
        }
        role.RecalculateAttr();
    }

    public void EquipArmor(CombatRole role, int equipId, string enchant, float lastSkillTime, int hairId, Color hairColor)
    {
        if (armorSkillId > 0)
        {
            role.RemoveSkill(armorSkillId);
            armorSkillId = 0;
        }
        armorData = StaticDataManager.equipmentLib.GetEquipmentById(equipId);
        armorLevel = RuntimeDataManager.equipData.GetEquipLevel(equipId);
        armorEnchant = enchant;

        // The armour skin string must split into at least six parts: a skin name, then five flags
        // read as bools.
        string[] armorInfo = DataUtils.SplitStringToStringList(armorData.skin);
        role.modelManager.SetArmorSkin(armorInfo[0], Fun.GetBool(armorInfo[1]), Fun.GetBool(armorInfo[2]), Fun.GetBool(armorInfo[3]),
            Fun.GetBool(armorInfo[4]), Fun.GetBool(armorInfo[5]), hairId, hairColor);
        if (armorData.skillDataList[armorLevel] != null)
        {
            armorSkillId = armorData.skillDataList[armorLevel].skillId;
            role.AddNewSkill(armorSkillId, lastSkillTime);
        }
        role.RecalculateAttr();
    }

    public void AddEquipAttr(RoleAttribute attr)
    {
        // Reset first, because the per-piece overload only adds to baseDef; otherwise every
        // recalculation would pile defence up.
        baseDef = 0;
        AddEquipAttr(attr, weaponData, wpnLevel, wpnEnchant);
        AddEquipAttr(attr, armorData, armorLevel, armorEnchant);
    }

    void AddEquipAttr(RoleAttribute attr, StaticData_EquipItem equipData, int level, string enchant)
    {
        if (equipData == null)
        {
            return;
        }
        // Every stat array is indexed by the upgrade level, like skillDataList.
        attr.AddAttr(ENUM_CombatFieldAttrType.E_MoveSpeed, equipData.baseSpeed[level]);
        attr.AddAttr(ENUM_CombatFieldAttrType.E_MaxHPValue, equipData.baseHP[level]);
        attr.AddAttr(ENUM_CombatFieldAttrType.E_BaseATK, equipData.baseAtk[level]);
        attr.AddAttr(ENUM_CombatFieldAttrType.E_Crit, equipData.baseCrit[level]);
        attr.AddAttr(ENUM_CombatFieldAttrType.E_Cooldown, equipData.baseCooldown[level]);
        baseDef += equipData.baseDef[level];
        if (string.IsNullOrEmpty(enchant))
        {
            return;
        }
        //"[ATTR:E_BaseATK:2]"
        string[] enchantArr = DataUtils.SplitStringToStringList(enchant);
        for (int i = 0; i < enchantArr.Length; i++)
        {
            string[] spl = enchantArr[i].Split(':');
            if (spl[0] != "ATTR")
            {
                continue;
            }
            ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), spl[1]);
            // An entry ATTR:E_BaseDEF:2 adds 2 to baseDef, while ATTR:E_BaseATK:2 adds 2 to the
            // attribute.
            if (attrType == ENUM_CombatFieldAttrType.E_BaseDEF)
            {
                baseDef += Fun.GetInt(spl[2]);
            }
            else
            {
                attr.AddAttr(attrType, Fun.GetInt(spl[2]));
            }
        }
    }
}
