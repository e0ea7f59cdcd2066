/*
 * Holds the game's mutable player data: per-run combat state, plus persistent equipment, passive,
 * resource, talent and world-progress stores. Each persistent store reads a JSON file under
 * Config.RuntimeData_PersistentPath and rewrites the whole file on every change. Each Init builds
 * its dictionaries from the StaticDataManager libraries and takes values from the save file when
 * an entry matches; otherwise it uses a default such as level 0 or locked. Ids missing from the
 * libraries are therefore dropped, and newly added ids appear. Saves flatten dictionaries into
 * Vec2 lists, with the id in x and the value (1/0 for a bool) in y. ResetRuntimeData_CombatField
 * reads RuntimeDataManager.equipData and passiveData, so those must be initialized first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-run combat state that ResetRuntimeData_CombatField rebuilds from the persistent lock tables;
/// loot pools, per-run unlocks and kill tallies here live only in memory and are never written to
/// disk by this class.
/// </summary>
public class RuntimeData_CombatField
{
    public int curScenePrefixIdx;
    public int curLevel;
    /// <summary>
    /// Accumulated by OnMainplayerGetSoul during a run and set back to 0 by the reset.
    /// </summary>
    public int mainPlayerGetSoul;
    /// <summary>
    /// The reset first sets this to 0 and then overwrites it near the end with a random roll from
    /// ResetRuntimeAttrPassiveCount, so after a reset it never stays 0 unless the roll gives 0.
    /// </summary>
    public int curAttrPassiveCount;
    public int curFoodLootCount;
    public bool isRevived;
    public int followPetId;
    // 场景主题
    public List<EnumDefine.ENUM_SceneThemeType> themeList = new List<EnumDefine.ENUM_SceneThemeType>();
    // can loot list
    public List<StaticData_LootItem> okWeaponList = new List<StaticData_LootItem>();
    /// <summary>
    /// Loot pools for the run: weapons and armors come from ResetOKEquipList, passives from
    /// unlocked item passives, and skills from every skill loot item.
    /// </summary>
    public List<StaticData_LootItem> okArmorList = new List<StaticData_LootItem>();
    public List<StaticData_LootItem> okSkillList = new List<StaticData_LootItem>();
    public List<StaticData_LootItem> okPassiveList = new List<StaticData_LootItem>();
    // 已生成的装备列表
    public List<StaticData_LootItem> spawnedEquipList = new List<StaticData_LootItem>();
    // 已解锁的装备列表
    public List<int> unlockedEquipList = new List<int>();
    public List<int> unlockedPassiveList = new List<int>();

    // 击杀数据
    public List<RuntimeData_WorldData_KDData> kdData = new List<RuntimeData_WorldData_KDData>();

    // secret dic
    public static Dictionary<int, bool> secretDic = new Dictionary<int, bool>();

    public void InitRuntimeData_CombatField()
    {

    }

    /// <summary>
    /// Restores every per-run field. The equipment and passive pools are built from the current
    /// persistent lock state, so unlocks made before this call are reflected in the new run's
    /// pools.
    /// </summary>
    public void ResetRuntimeData_CombatField()
    {
        // theme
        themeList.Clear();
        // Rebuilt in this fixed order on every reset, so the list always holds exactly these four
        // themes afterwards.
        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Graveyard);
        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Forest);
        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Cave);
        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Final);

        // 重置场景prefabIdx
        curScenePrefixIdx = 0;
        curLevel = 0;
        curAttrPassiveCount = 0;
        mainPlayerGetSoul = 0;
        isRevived = false;
        followPetId = 0;

        // 重置装备
        ResetOKEquipList();

        // 重置战斗技能+经验获得技能
        okPassiveList.Clear();
        // passiveLockDic holds only passives flagged isItemPassive (see InitRuntimeData_Passive);
        // a false value means unlocked, and each such passive enters the pool as the loot item
        // named by its passiveResId.
        foreach (KeyValuePair<int, bool> kv in RuntimeDataManager.passiveData.passiveLockDic)
        {
            if (kv.Value == false)
            {
                StaticData_RolePassiveItem passiveItem = StaticDataManager.passiveLib.GetPassiveById(kv.Key);
                okPassiveList.Add(StaticDataManager.lootItemLib.GetLootItemById(passiveItem.passiveResId));
            }
        }

        okSkillList.Clear();
        // Skills are not gated by any lock table: the whole itemList_skill array is copied into
        // the pool on each reset.
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList_skill.Length; i++)
        {
            okSkillList.Add(StaticDataManager.lootItemLib.itemList_skill[i]);
        }

        // check secret

        secretDic.Clear();
        // secretDic is static, so all instances share it. It is rebuilt here with every item
        // flagged isSecrect set to true. Dictionary.Add throws on a repeated key, so secret
        // itemIds must be unique in itemList.
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList.Length; i++)
        {
            if (StaticDataManager.lootItemLib.itemList[i].isSecrect)
            {
                secretDic.Add(StaticDataManager.lootItemLib.itemList[i].itemId, true);
            }
        }

        // Emptied per run; ResetSpawnedEquipmentList does the same thing without touching anything
        // else.
        spawnedEquipList.Clear();

        // 增益属性数量
        ResetRuntimeAttrPassiveCount();

        // 重置击杀/生存统计
        kdData.Clear();
        // These unlock lists are per run only; the persistent unlocks live in
        // RuntimeData_Equipments and RuntimeData_Passive.
        unlockedEquipList.Clear();
        unlockedPassiveList.Clear();
    }

    /// <summary>
    /// Rebuilds both equipment pools from equipLockDic, where false means unlocked. Equipment whose
    /// type is still locked is skipped even when the item itself is unlocked. Because the pools are
    /// cleared first, calling this mid-run replaces them rather than appending.
    /// </summary>
    public void ResetOKEquipList()
    {
        okWeaponList.Clear();
        okArmorList.Clear();
        foreach (KeyValuePair<int, bool> kv in RuntimeDataManager.equipData.equipLockDic)
        {
            if (kv.Value == false)
            {
                StaticData_EquipItem tEItem = StaticDataManager.equipmentLib.GetEquipmentById(kv.Key);
                // 若类型已锁，则所有装备当做锁定
                if (RuntimeDataManager.equipData.GetEquipTypeLocked(tEItem.equipType))
                    continue;
                // Only E_Armor goes to the armor pool; every other equip type ends up in the
                // weapon pool.
                if (tEItem.equipType == EnumDefine.ENUM_EquipType.E_Armor)
                {
                    okArmorList.Add(StaticDataManager.lootItemLib.GetLootItemById(tEItem.itemId));
                }
                else
                {
                    okWeaponList.Add(StaticDataManager.lootItemLib.GetLootItemById(tEItem.itemId));
                }
            }
        }
    }

    /// <summary>
    /// True only for a secret item that has not been released yet; ids that are not secret, or that
    /// were already released, give false.
    /// </summary>
    public bool IsLootItemInSecret(int id)
    {
        if (secretDic.ContainsKey(id))
        {
            return secretDic[id];
        }
        return false;
    }

    /// <summary>
    /// Marks the item as no longer secret but keeps the key; unknown ids are ignored. The released
    /// state lasts until the next reset rebuilds secretDic.
    /// </summary>
    public void ReleaseLootItemSecret(int id)
    {
        if (secretDic.ContainsKey(id))
        {
            secretDic[id] = false;
        }
    }

    public void ResetRuntimeAttrPassiveCount()
    {
        // Draws a fresh count from Config.LOOT_ATTRPASSIVECOUNTRANGE, using x as the lower bound
        // and y as the upper bound, each time it is called.
        curAttrPassiveCount = UnityEngine.Random.Range(Config.LOOT_ATTRPASSIVECOUNTRANGE.x, Config.LOOT_ATTRPASSIVECOUNTRANGE.y);
    }

    public void OnMainplayerGetSoul(int value)
    {
        mainPlayerGetSoul += value;
    }

    #region kill/survive ratio

    /// <summary>
    /// Keeps at most one tally entry per roleId. For example, the first kill of role 7 adds {roleId
    /// 7, killCount 1, bekilledCount 0}, and a second kill raises that entry's killCount to 2.
    /// </summary>
    public void OnPlayerKillRole(int rId)
    {
        // find 
        bool isFind = false;
        for (int i = 0; i < kdData.Count; i++)
        {
            if (kdData[i].roleId == rId)
            {
                kdData[i].killCount += 1;
                isFind = true;
                break;
            }
        }
        if (!isFind)
        {
            RuntimeData_WorldData_KDData aData = new RuntimeData_WorldData_KDData();
            aData.roleId = rId;
            aData.killCount = 1;
            kdData.Add(aData);
        }
    }

    /// <summary>
    /// Mirrors OnPlayerKillRole for deaths: it bumps bekilledCount on the existing entry, or adds a
    /// new entry with bekilledCount 1 and killCount 0.
    /// </summary>
    public void OnPlayerBeKilledByRole(int rId)
    {
        bool isFind = false;
        for (int i = 0; i < kdData.Count; i++)
        {
            if (kdData[i].roleId == rId)
            {
                kdData[i].bekilledCount += 1;
                isFind = true;
                break;
            }
        }
        if (isFind) return;
        RuntimeData_WorldData_KDData aData = new RuntimeData_WorldData_KDData();
        aData.roleId = rId;
        aData.bekilledCount = 1;
        kdData.Add(aData);
    }
    #endregion
    public void ResetSpawnedEquipmentList()
    {
        spawnedEquipList.Clear();
    }

    /// <summary>
    /// Per-run unlock without duplicates; an id that is already present leaves the list unchanged.
    /// </summary>
    public void UnlockEquip(int unlockEquipId)
    {
        if (!unlockedEquipList.Contains(unlockEquipId))
        {
            unlockedEquipList.Add(unlockEquipId);
        }
    }

    public void UnlockPassive(int unlockPassiveId)
    {
        if (!unlockedPassiveList.Contains(unlockPassiveId))
        {
            unlockedPassiveList.Add(unlockPassiveId);
        }
    }

    /// <summary>
    /// Linear scan over the per-run unlock list; gives the same answer as
    /// unlockedEquipList.Contains(equipId).
    /// </summary>
    public bool GetEquipUnlocked(int equipId)
    {
        for (int i = 0; i < unlockedEquipList.Count; i++)
        {
            if (unlockedEquipList[i] == equipId)
                return true;
        }
        return false;
    }
}

/// <summary>
/// Persistent equipment progress stored in equipmentData.txt. Lock flags are true when locked, for
/// both types and individual items. Levels are keyed by equipId, and listeners can subscribe to
/// level-up and unlock events.
/// </summary>
public class RuntimeData_Equipments
{
    #region Delegate
    /// <summary>
    /// Invoked by Equip_LevelUp after the file is saved, with the equipment id and its new level.
    /// </summary>
    public Delegate_RuntimeDataEquipments_OnLevelUp Event_OnLevelUp;
    public delegate void Delegate_RuntimeDataEquipments_OnLevelUp(int id, int level);

    /// <summary>
    /// Invoked by UnlockEquip after saving; UnlockEquipType raises no event.
    /// </summary>
    public Delegate_RuntimeDataEquipments_OnUnlock Event_OnUnlock;
    public delegate void Delegate_RuntimeDataEquipments_OnUnlock(int id);
    #endregion
    public Dictionary<EnumDefine.ENUM_EquipType, bool> equipTypeLockDic = new Dictionary<EnumDefine.ENUM_EquipType, bool>();
    public Dictionary<int, int> equipLevelDic = new Dictionary<int, int>();
    public Dictionary<int, bool> equipLockDic = new Dictionary<int, bool>();

    /// <summary>
    /// Builds the type and item tables. Each starts locked, takes its saved lock flag when present,
    /// and is then forced unlocked if listed in the Config initial-unlock arrays, so those entries
    /// can never load as locked.
    /// </summary>
    public void InitRuntimeData_Equipments()
    {
        equipLevelDic.Clear();
        equipLockDic.Clear();
        RuntimeData_Equipments_SaveData rEData = null;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "equipmentData.txt"))
        {
            string getJsonString = System.IO.File.ReadAllText(Config.RuntimeData_PersistentPath + "equipmentData.txt");
            rEData = JsonUtility.FromJson(getJsonString, typeof(RuntimeData_Equipments_SaveData)) as RuntimeData_Equipments_SaveData;
        }
        foreach (EnumDefine.ENUM_EquipType tType in System.Enum.GetValues(typeof(EnumDefine.ENUM_EquipType)))
        {
            // Default is locked; a saved entry whose x matches the type's enum value supplies the
            // flag through Fun.GetBool on its y.
            bool tLock = true;
            if (rEData != null)
            {
                for (int i = 0; i < rEData.equipTypeLockList.Count; i++)
                {
                    if (rEData.equipTypeLockList[i].x == (int)tType)
                    {
                        tLock = Fun.GetBool(rEData.equipTypeLockList[i].y);
                        break;
                    }
                }
            }

            // Applied after the saved value, so a type in EQUIPMENTTYPE_INITUNLOCK is unlocked
            // regardless of what the file says.
            for (int j = 0; j < Config.EQUIPMENTTYPE_INITUNLOCK.Length; j++)
            {
                if(tType == Config.EQUIPMENTTYPE_INITUNLOCK[j])
                {
                    tLock = false;
                    break;
                }
            }
            equipTypeLockDic.Add(tType, tLock);
        }

        for (int i = 0; i < StaticDataManager.equipmentLib.equipList.Length; i++)
        {
            int equipId = StaticDataManager.equipmentLib.equipList[i].equipId;
            int equipLevel = 0;
            bool tLock = true;
            if (rEData != null)
            {
                for (int j = 0; j < rEData.equipLevelList.Count; j++)
                {
                    if (equipId == rEData.equipLevelList[j].x)
                    {
                        equipLevel = rEData.equipLevelList[j].y;
                        // Clamps saved levels at load only. For example, with
                        // EQUIPMENT_UPGRADELEVEL_CAP 5, a saved level of 5 or 7 loads as 4.
                        if (equipLevel >= Config.EQUIPMENT_UPGRADELEVEL_CAP)
                        {
                            // 超过上限则修正为上限
                            equipLevel = Config.EQUIPMENT_UPGRADELEVEL_CAP - 1;
                        }
                        break;
                    }
                }
                for (int j = 0; j < rEData.equipLockList.Count; j++)
                {
                    if (equipId == rEData.equipLockList[j].x)
                    {
                        // A saved y of 1 means locked and any other value means unlocked; with no
                        // saved entry the item stays locked.
                        tLock = rEData.equipLockList[j].y.Equals(1);
                        break;
                    }
                }
            }

            // Applied after the saved flag, so ids in EQUIPMENT_INITUNLOCK always load unlocked.
            for (int k = 0; k < Config.EQUIPMENT_INITUNLOCK.Length; k++)
            {
                if (Config.EQUIPMENT_INITUNLOCK[k] == equipId)
                {
                    tLock = false;
                    break;
                }
            }

            equipLevelDic.Add(equipId, equipLevel);
            equipLockDic.Add(equipId, tLock);
        }
    }

    /// <summary>
    /// Unknown ids read as level 0 rather than throwing.
    /// </summary>
    public int GetEquipLevel(int equipId)
    {
        if (equipLevelDic.ContainsKey(equipId))
        {
            return equipLevelDic[equipId];
        }
        return 0;
    }

    /// <summary>
    /// Increments without checking EQUIPMENT_UPGRADELEVEL_CAP; the cap is only enforced on the next
    /// load. It saves before raising Event_OnLevelUp, so listeners see state that is already on
    /// disk. Unknown ids do nothing.
    /// </summary>
    public void Equip_LevelUp(int equipId)
    {
        if (equipLevelDic.ContainsKey(equipId))
        {
            equipLevelDic[equipId] += 1;
            this.SaveData();
            if (Event_OnLevelUp != null)
            {
                    Event_OnLevelUp(equipId, equipLevelDic[equipId]);
            }
        }
    }

    /// <summary>
    /// Unknown ids are reported as locked.
    /// </summary>
    public bool GetEquipLocked(int equipId)
    {
        if (equipLockDic.ContainsKey(equipId))
        {
            return equipLockDic[equipId];
        }
        return true;
    }

    public bool GetEquipTypeLocked(EnumDefine.ENUM_EquipType type)
    {
        if (equipTypeLockDic.ContainsKey(type))
        {
            return equipTypeLockDic[type];
        }
        return true;
    }

    /// <summary>
    /// For a known id it clears the lock, rewrites the file, calls
    /// RuntimeDataManager.UpdateUserData with only the third flag true, and then raises
    /// Event_OnUnlock. Unknown ids are only logged.
    /// </summary>
    public void UnlockEquip(int equipId)
    {
        Debug.Log("[RuntimeData] Unlock equipment Id : " + equipId);
        if (equipLockDic.ContainsKey(equipId))
        {
            equipLockDic[equipId] = false;
            this.SaveData();
            RuntimeDataManager.UpdateUserData(false, false, true, false, false, false);
            if (Event_OnUnlock != null)
            {
                Event_OnUnlock(equipId);
            }
        }
    }

    /// <summary>
    /// Same save and UpdateUserData sequence as UnlockEquip, but for a whole type and without an
    /// event. Items of the type still keep their own lock flags.
    /// </summary>
    public void UnlockEquipType(EnumDefine.ENUM_EquipType type)
    {
        Debug.Log("[RuntimeData] Unlock equipment type : " + type.ToString());
        if (equipTypeLockDic.ContainsKey(type))
        {
            equipTypeLockDic[type] = false;
            this.SaveData();
            RuntimeDataManager.UpdateUserData(false, false, true, false, false, false);
        }
    }

    /// <summary>
    /// Serializes all three tables in full on every call. It creates the persistent directory if
    /// needed, then overwrites equipmentData.txt.
    /// </summary>
    public void SaveData()
    {
        RuntimeData_Equipments_SaveData rEData = new RuntimeData_Equipments_SaveData();

        foreach (KeyValuePair<EnumDefine.ENUM_EquipType, bool> kv in equipTypeLockDic)
        {
            int typeId = (int)kv.Key;
            int b = kv.Value ? 1 : 0;
            rEData.equipTypeLockList.Add(new Vec2(typeId, b));
        }

        foreach (KeyValuePair<int, int> kv in equipLevelDic)
        {
            rEData.equipLevelList.Add(new Vec2(kv.Key, kv.Value));
        }

        foreach (KeyValuePair<int, bool> kv in equipLockDic)
        {
            rEData.equipLockList.Add(new Vec2(kv.Key, kv.Value ? 1 : 0));
        }

        string saveJsonString = JsonUtility.ToJson(rEData);
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath))
        {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }
        System.IO.File.WriteAllText(Config.RuntimeData_PersistentPath + "equipmentData.txt", saveJsonString);
    }
}

[Serializable]
public class RuntimeData_Equipments_SaveData
{
    public List<Vec2> equipTypeLockList = new List<Vec2>();
    public List<Vec2> equipLevelList = new List<Vec2>();
    public List<Vec2> equipLockList = new List<Vec2>();
}

/// <summary>
/// Persistent passive progress stored in passiveData.txt, with levels and lock flags (true when
/// locked) keyed by passiveId.
/// </summary>
public class RuntimeData_Passive : MonoBehaviour
{
    public Dictionary<int, int> passiveLevelDic = new Dictionary<int, int>();
    public Dictionary<int, bool> passiveLockDic = new Dictionary<int, bool>();

    /// <summary>
    /// Only passives flagged isItemPassive get entries. Others fall through to the getters'
    /// defaults: level 0 and locked.
    /// </summary>
    public void InitRuntimeData_Passive()
    {
        passiveLevelDic.Clear();
        passiveLockDic.Clear();
        RuntimeData_Passive_SaveData rPData = null;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "passiveData.txt"))
        {
            string getJsonString = System.IO.File.ReadAllText(Config.RuntimeData_PersistentPath + "passiveData.txt");
            rPData = JsonUtility.FromJson(getJsonString, typeof(RuntimeData_Passive_SaveData)) as RuntimeData_Passive_SaveData;
        }

        for (int i = 0; i < StaticDataManager.passiveLib.passiveList.Length; i++)
        {
            if (!StaticDataManager.passiveLib.passiveList[i].isItemPassive)
                continue;
            int passiveId = StaticDataManager.passiveLib.passiveList[i].passiveId;
            int passiveLevel = 0;

            bool tLock = true;
            if (rPData != null)
            {
                for (int j = 0; j < rPData.passiveLevelList.Count; j++)
                {
                    if (passiveId == rPData.passiveLevelList[j].x)
                    {
                        passiveLevel = rPData.passiveLevelList[j].y;
                        break;
                    }
                }
                for (int j = 0; j < rPData.passiveLockList.Count; j++)
                {
                    if (passiveId == rPData.passiveLockList[j].x)
                    {
                        // A saved y of 1 means locked; any other saved value means unlocked; no
                        // saved entry keeps the default of locked.
                        tLock = rPData.passiveLockList[j].y.Equals(1);
                        break;
                    }
                }
            }

            // Applied after the saved flag, so ids in PASSIVE_INITUNLOCK always load unlocked.
            for (int k = 0; k < Config.PASSIVE_INITUNLOCK.Length; k++)
            {
                if (Config.PASSIVE_INITUNLOCK[k] == passiveId)
                {
                    tLock = false;
                    break;
                }
            }

            passiveLevelDic.Add(passiveId, passiveLevel);
            passiveLockDic.Add(passiveId, tLock);
        }
    }

    public int GetPassiveLevel(int passiveId)
    {
        if (passiveLevelDic.ContainsKey(passiveId))
        {
            return passiveLevelDic[passiveId];
        }
        return 0;
    }

    /// <summary>
    /// Raises the level by one, capped at the passive's maxStar; for example, with maxStar 3, level
    /// 3 stays 3. The file is still rewritten in that case.
    /// </summary>
    public void Passive_LevelUp(int passiveId)
    {
        if (passiveLevelDic.ContainsKey(passiveId))
        {
            StaticData_RolePassiveItem passiveItem = StaticDataManager.passiveLib.GetPassiveById(passiveId);
            passiveLevelDic[passiveId] = Mathf.Min(passiveLevelDic[passiveId] + 1, passiveItem.maxStar);
            this.SaveData();
        }
    }

    public bool GetPassiveLocked(int passiveId)
    {
        if (passiveLockDic.ContainsKey(passiveId))
        {
            return passiveLockDic[passiveId];
        }
        return true;
    }

    /// <summary>
    /// Clears the lock, saves, and calls RuntimeDataManager.UpdateUserData with only the sixth flag
    /// true. Unknown ids are only logged.
    /// </summary>
    public void UnlockPassive(int passiveId)
    {
        Debug.Log("[RuntimeData] Unlock passive Id : " + passiveId);
        if (passiveLockDic.ContainsKey(passiveId))
        {
            passiveLockDic[passiveId] = false;
            this.SaveData();
            RuntimeDataManager.UpdateUserData(false, false, false, false, false, true);
        }
    }

    /// <summary>
    /// Rewrites passiveData.txt with every level and lock flag, creating the directory first if
    /// needed.
    /// </summary>
    public void SaveData()
    {
        RuntimeData_Passive_SaveData rPData = new RuntimeData_Passive_SaveData();
        foreach (KeyValuePair<int, int> kv in passiveLevelDic)
        {
            rPData.passiveLevelList.Add(new Vec2(kv.Key, kv.Value));
        }
        foreach (KeyValuePair<int, bool> kv in passiveLockDic)
        {
            rPData.passiveLockList.Add(new Vec2(kv.Key, kv.Value ? 1 : 0));
        }

        string saveJsonString = JsonUtility.ToJson(rPData);
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath))
        {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }
        System.IO.File.WriteAllText(Config.RuntimeData_PersistentPath + "passiveData.txt", saveJsonString);
    }
}

[Serializable]
public class RuntimeData_Passive_SaveData
{
    public List<Vec2> passiveLevelList = new List<Vec2>();
    public List<Vec2> passiveLockList = new List<Vec2>();
}

/// <summary>
/// Persistent resource counts stored in resourceData.txt, keyed by the itemId of each entry in
/// lootItemLib.itemList_resource.
/// </summary>
public class RuntimeData_ResourceItem
{
    public Dictionary<int, int> resourceCount = new Dictionary<int, int>();

    public void InitRuntimeData_ResourceItem()
    {
        resourceCount.Clear();
        RuntimeData_ResourceItem_SaveData rrData = null;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "resourceData.txt"))
        {
            string getJsonString = System.IO.File.ReadAllText(Config.RuntimeData_PersistentPath + "resourceData.txt");
            rrData = JsonUtility.FromJson(getJsonString, typeof(RuntimeData_ResourceItem_SaveData)) as RuntimeData_ResourceItem_SaveData;
        }
        // Only resource items from the static library get a slot. Saved counts for other ids are
        // dropped, and missing ones start at 0.
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList_resource.Length; i++)
        {
            int resourceId = StaticDataManager.lootItemLib.itemList_resource[i].itemId;
            int resourceValue = 0;
            if (rrData != null)
            {
                for (int j = 0; j < rrData.resourceCountList.Count; j++)
                {
                    if (resourceId == rrData.resourceCountList[j].x)
                    {
                        resourceValue = rrData.resourceCountList[j].y;
                        break;
                    }
                }
            }
            resourceCount.Add(resourceId, resourceValue);
        }
    }

    public int GetResourceCount(int itemId)
    {
        if (resourceCount.ContainsKey(itemId))
        {
            return resourceCount[itemId];
        }
        return 0;
    }

    /// <summary>
    /// Ignores ids without a slot, and in that case does not save. itemCount is added as given, so
    /// a negative value lowers the count.
    /// </summary>
    public void AddResource(int itemId, int itemCount)
    {
        if (resourceCount.ContainsKey(itemId))
        {
            resourceCount[itemId] += itemCount;
            this.SaveData();
        }
    }

    /// <summary>
    /// Adds each pair (x = itemId, y = amount) whose id has a slot. It saves once after the whole
    /// list, even when no pair matched.
    /// </summary>
    public void AddResource(List<Vec2> itemList)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (resourceCount.ContainsKey(itemList[i].x))
            {
                resourceCount[itemList[i].x] += itemList[i].y;
            }
        }
        this.SaveData();
    }

    /// <summary>
    /// Rewrites resourceData.txt with every count, creating the directory first if needed.
    /// </summary>
    public void SaveData()
    {
        RuntimeData_ResourceItem_SaveData rrData = new RuntimeData_ResourceItem_SaveData();
        // save resources
        foreach (KeyValuePair<int, int> kv in resourceCount)
        {
            rrData.resourceCountList.Add(new Vec2(kv.Key, kv.Value));
        }

        //save file
        string saveJsonString = JsonUtility.ToJson(rrData);
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath))
        {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }
        System.IO.File.WriteAllText(Config.RuntimeData_PersistentPath + "resourceData.txt", saveJsonString);
    }
}

[Serializable]
public class RuntimeData_ResourceItem_SaveData
{
    // count dic
    public List<Vec2> resourceCountList = new List<Vec2>();
}

/// <summary>
/// Persistent talent levels stored in talentData.txt and keyed by talentMapId. It also records the
/// build version that wrote the file, which load uses for a one-time migration.
/// </summary>
public class RuntimeData_Talent
{
    public Delegate_RuntimeDataTalent_OnLevelUp Event_OnLevelUp;
    public delegate void Delegate_RuntimeDataTalent_OnLevelUp(int id, int level);

    public Dictionary<int, int> talentDic = new Dictionary<int, int>();

    /// <summary>
    /// Loads talent levels. When the saved apkVersion compares older than the fixed version string,
    /// it first runs a migration, then fills talentDic for every talentMapId in the static library.
    /// </summary>
    public void InitRuntimeData_Talent()
    {
        talentDic.Clear();
        RuntimeData_Talent_SaveData rtEData = null;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "talentData.txt"))
        {
            string getJsonString = System.IO.File.ReadAllText(Config.RuntimeData_PersistentPath + "talentData.txt");
            rtEData = JsonUtility.FromJson(getJsonString, typeof(RuntimeData_Talent_SaveData)) as RuntimeData_Talent_SaveData;
        }

        if(rtEData != null)
        {
            // Migration path. It deletes combatFieldSaveData.txt, copies the talent file to
            // talentData_backup.txt, zeroes every positive talent level while totalling a soul
            // refund, and deletes talentData.txt.
            if (Config.Ver1SmallerVer2(rtEData == null ? "0" : rtEData.apkVersion, "0_1_1707220205"))
            {
                // fix : 还原天赋至1级
                // delete combatField data
                if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt"))
                {
                    System.IO.File.Delete(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt");
                }
                // back up data
                System.IO.File.WriteAllText(Config.RuntimeData_PersistentPath + "talentData_backup.txt", System.IO.File.ReadAllText(Config.RuntimeData_PersistentPath + "talentData.txt"));
                // retrun
                int rtnSoulValue = 0;
                for (int i = 0; i < rtEData.talentList.Count; i++)
                {
                    int talentMapId = rtEData.talentList[i].x;
                    if (rtEData.talentList[i].y > 0)
                    {
                        // reset to 1
                        int tType = talentMapId % 10000 / 100;
                        // Refund per talent comes from the id's hundreds digits. For example, id
                        // 10305 gives 305 / 100 = 3, then 3 / 2 + 1 = 2, so 15 * 2 = 30 soul is
                        // added.
                        tType = tType / 2 + 1;
                        rtnSoulValue += (15 * tType);
                        rtEData.talentList[i] = new Vec2(talentMapId, 0);
                    }
                }
                if (rtnSoulValue > 0)
                {
                    // The refund is only handed to RuntimeDataManager.addSoul; it is not applied
                    // to the world data here.
                    RuntimeDataManager.addSoul = rtnSoulValue;
                }
                // delete data file
                System.IO.File.Delete(Config.RuntimeData_PersistentPath + "talentData.txt");
            }
        }

        // rtEData stays non-null after migration, so the zeroed levels are what load into
        // talentDic, even though the file itself was deleted.
        for (int i = 0; i < StaticDataManager.talentMapLib.talentMapList.Length; i++)
        {
            int talentMapId = StaticDataManager.talentMapLib.talentMapList[i].talentMapId;
            int talentLevel = 0;
            if (rtEData != null)
            {
                for (int j = 0; j < rtEData.talentList.Count; j++)
                {
                    if (talentMapId == rtEData.talentList[j].x)
                    {
                        talentLevel = rtEData.talentList[j].y;
                        break;
                    }
                }
            }
            talentDic.Add(talentMapId, talentLevel);
        }
    }

    public int GetTalentLv(int talentId)
    {
        if (talentDic.ContainsKey(talentId))
        {
            return talentDic[talentId];
        }
        return 0;
    }

    /// <summary>
    /// Increments without any cap, saves, then raises Event_OnLevelUp with the new level; unknown
    /// ids do nothing.
    /// </summary>
    public void Talent_LevelUp(int talentId)
    {
        if (talentDic.ContainsKey(talentId))
        {
            talentDic[talentId] += 1;
            this.SaveData();
            if (Event_OnLevelUp != null)
            {
                    Event_OnLevelUp(talentId, talentDic[talentId]);
            }
        }
    }

    public void SaveData()
    {
        RuntimeData_Talent_SaveData rtEData = new RuntimeData_Talent_SaveData();
        // Stamps the current build version, which the next InitRuntimeData_Talent compares to
        // decide on the migration.
        rtEData.apkVersion = Config.curAPKVer;
        foreach (KeyValuePair<int, int> kv in talentDic)
        {
            rtEData.talentList.Add(new Vec2(kv.Key, kv.Value));
        }

        string saveJsonString = JsonUtility.ToJson(rtEData);
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath))
        {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }
        System.IO.File.WriteAllText(Config.RuntimeData_PersistentPath + "talentData.txt", saveJsonString);
    }
}

[Serializable]
public class RuntimeData_Talent_SaveData
{
    public List<Vec2> talentList = new List<Vec2>();
    public string apkVersion = string.Empty;
}

/// <summary>
/// Persistent world progress stored in worldData.txt: the soul balance, whether the normal levels
/// are finished, and lifetime kill/death/exp data per role.
/// </summary>
public class RuntimeData_WorldData
{
    public byte[] curMainPlayerSoul_bytes;
    public bool isFinishNormalLevels;
    public List<RuntimeData_WorldData_KDData> kdData = new List<RuntimeData_WorldData_KDData>();

    /// <summary>
    /// The soul value exists only as bytes handled by MemHelper with AttributeItem._byteXor; read
    /// it through this property and change it through SetCurSoul.
    /// </summary>
    public int curMainPlayerSoul { get { return MemHelper.GetInt(curMainPlayerSoul_bytes, AttributeItem._byteXor); } }
    /// <summary>
    /// Starts soul at 0 and adds the saved curSoul. It then rebuilds kdData with one entry for each
    /// role flagged isShowInLib, copying saved counts when the roleId matches. Saved entries for
    /// other roles are dropped. With no file, kdData and isFinishNormalLevels are left as they
    /// were.
    /// </summary>
    public void InitRuntimeData_SaveData()
    {
        curMainPlayerSoul_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        RuntimeData_WorldData_SaveData rwData = null;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "worldData.txt"))
        {
            string getJsonString = System.IO.File.ReadAllText(Config.RuntimeData_PersistentPath + "worldData.txt");
            rwData = JsonUtility.FromJson(getJsonString, typeof(RuntimeData_WorldData_SaveData)) as RuntimeData_WorldData_SaveData;
        }
        if (rwData != null)
        {
            // soul
            MemHelper.Add(ref curMainPlayerSoul_bytes, rwData.curSoul, AttributeItem._byteXor);
            isFinishNormalLevels = rwData.isFinishNormalLevels;
            kdData.Clear();

            for (int i = 0; i < StaticDataManager.roleLib.roleList.Length; i++)
            {
                if (StaticDataManager.roleLib.roleList[i].isShowInLib)
                {
                    StaticData_RoleItem roleItem = StaticDataManager.roleLib.roleList[i];
                    RuntimeData_WorldData_KDData aKD = new RuntimeData_WorldData_KDData();
                    aKD.roleId = roleItem.roleId;
                    // fine data
                    for (int j = 0; j < rwData.kdData.Count; j++)
                    {
                        if (rwData.kdData[j].roleId == roleItem.roleId)
                        {
                            aKD.killCount = rwData.kdData[j].killCount;
                            aKD.bekilledCount = rwData.kdData[j].bekilledCount;
                            // Saves older than the fixed version string have their exp taken from
                            // killCount; newer saves use the stored exp.
                            aKD.exp = Config.Ver1SmallerVer2(rwData.apkVersion, "0_1_1707132040") ? aKD.killCount : rwData.kdData[j].exp;
                            // cal level
                            int subExpCount = aKD.exp;
                            // levelCount holds the exp needed per level. For example, with [5, 10,
                            // 20] and exp 7: 7 minus 5 leaves 2, which is below 10, so the level
                            // is 1. With exp 40 no threshold stops the loop, and the last index
                            // gives level 2. An empty levelCount yields level 0.
                            int curLevel = roleItem.levelCount.Length;
                            for (int k = 0; k < roleItem.levelCount.Length; k++)
                            {
                                if (subExpCount < roleItem.levelCount[k])
                                {
                                    curLevel = k;
                                    break;
                                }
                                if (k == roleItem.levelCount.Length - 1)
                                {
                                    subExpCount = roleItem.levelCount[k];
                                    curLevel = k;
                                }
                                else
                                {
                                    subExpCount -= roleItem.levelCount[k];
                                }
                            }
                            aKD.roleLevel = curLevel;
                        }
                    }

                    kdData.Add(aKD);
                }
            }
        }
    }

    /// <summary>
    /// Passes the difference between the target and the current value to MemHelper.Add. For
    /// example, a balance of 120 with value 150 adds 30. Saving is optional, so callers can batch
    /// changes and save later.
    /// </summary>
    public void SetCurSoul(int value, bool isSaveData = true)
    {
        MemHelper.Add(ref curMainPlayerSoul_bytes, value - curMainPlayerSoul, AttributeItem._byteXor);
        if (isSaveData)
        {
            this.SaveRuntimeData();
        }
    }

    /// <summary>
    /// Only sets the flag in memory; it reaches disk on the next SaveRuntimeData.
    /// </summary>
    public void SetIsFinishedNormalLevels()
    {
        isFinishNormalLevels = true;
    }

    #region page logic
    /// <summary>
    /// Merges incoming tallies into the stored entry with the same roleId, or appends a new entry.
    /// Exp grows by killCount only once isFinishNormalLevels is true. The role level is then
    /// recomputed from exp. Nothing is saved here.
    /// </summary>
    public void UpdateKDData(List<RuntimeData_WorldData_KDData> kdList)
    {
        for (int i = 0; i < kdList.Count; i++)
        {
            RuntimeData_WorldData_KDData rKD = kdList[i];
            RuntimeData_WorldData_KDData curKD = null;
            for (int j = 0; j < this.kdData.Count; j++)
            {
                if (this.kdData[j].roleId == rKD.roleId)
                {
                    curKD = this.kdData[j];
                    this.kdData[j].killCount += rKD.killCount;
                    this.kdData[j].bekilledCount += rKD.bekilledCount;
                    if (isFinishNormalLevels)
                    {
                        this.kdData[j].exp += rKD.killCount;
                    }

                    break;
                }
            }
            if (curKD == null)
            {
                curKD = new RuntimeData_WorldData_KDData();
                curKD.roleId = rKD.roleId;
                curKD.killCount = rKD.killCount;
                curKD.bekilledCount = rKD.bekilledCount;
                if (isFinishNormalLevels)
                {
                    curKD.exp = rKD.killCount;
                }
                this.kdData.Add(curKD);
            }
            StaticData_RoleItem roleItem = StaticDataManager.roleLib.GetRoleItemById(curKD.roleId);
            int subExp = curKD.exp;
            // Same thresholds as the load-time calculation, starting from the last index. For
            // example, with [5, 10, 20], exp 40 subtracts through all three and stays at level 2,
            // while exp 7 stops at level 1. An empty levelCount leaves this at -1.
            int cLevel = roleItem.levelCount.Length - 1;
            for (int j = 0; j < roleItem.levelCount.Length; j++)
            {
                if (subExp < roleItem.levelCount[j])
                {
                    cLevel = j;
                    break;
                }
                subExp -= roleItem.levelCount[j];
            }
            curKD.roleLevel = cLevel;
        }
    }
    #endregion

    /// <summary>
    /// Returns the stored entry itself, so changes through it affect kdData; gives null when the
    /// role has none.
    /// </summary>
    public RuntimeData_WorldData_KDData GetKDDataByRoleId(int rId)
    {
        for (int i = 0; i < kdData.Count; i++)
        {
            if (kdData[i].roleId == rId)
            {
                return kdData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The save object points at the live kdData list. The whole state is written with the current
    /// build version, which the next load compares when choosing how to read exp.
    /// </summary>
    public void SaveRuntimeData()
    {
        RuntimeData_WorldData_SaveData rwData = new RuntimeData_WorldData_SaveData()
        {
            apkVersion = Config.curAPKVer,
            curSoul = curMainPlayerSoul,
            isFinishNormalLevels = isFinishNormalLevels,
            kdData = kdData,
        };
        string saveJsonString = JsonUtility.ToJson(rwData);
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath))
        {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }
        System.IO.File.WriteAllText(Config.RuntimeData_PersistentPath + "worldData.txt", saveJsonString);
    }
}

[Serializable]
public class RuntimeData_WorldData_SaveData
{
    public string apkVersion = string.Empty;
    public int curSoul;
    public bool isFinishNormalLevels;
    public List<RuntimeData_WorldData_KDData> kdData = new List<RuntimeData_WorldData_KDData>();
}

/// <summary>
/// Tally record used both for per-run counts in RuntimeData_CombatField and for lifetime counts in
/// RuntimeData_WorldData.
/// </summary>
[Serializable]
public class RuntimeData_WorldData_KDData
{
    public int roleId;
    public int killCount;
    public int bekilledCount;
    public int exp;
    // roleLevel, according to kill exp
    public int roleLevel;
}
