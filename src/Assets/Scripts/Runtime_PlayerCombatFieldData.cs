/*
 * Plain serializable data with no behaviour. Every field is public so Unity's serializer writes
 * and reads it, and every list is created empty, so a fresh instance has no null lists.
 * Id-to-value pairs are kept as lists of Vec2, with the key in the first component and the value
 * in the second. Lists that sit side by side, such as the level and treasure lists, are separate
 * fields, so code that fills them has to keep their lengths in step itself.
 */
using UnityEngine;
using System.Collections.Generic;

//the snapshot of a run saved between levels: the run's data, the main player and the level list; GameStarter.StartGame reads it back.
[System.Serializable]
public class Runtime_PlayerCombatFieldData
{
    public int hairId;
    public Vector3 hairColor;

    public List<EnumDefine.ENUM_SceneThemeType> themeList = new List<EnumDefine.ENUM_SceneThemeType>();
    public int curScenePrefixIdx;
    public int curLevel;
    public int curAttrPassiveCount;
    public int mainPlayerGetSoul;
    public bool isRevived;
    public int followPetId;
    //loot item ids
    public List<int> okWeaponList = new List<int>();
    public List<int> okArmorList = new List<int>();
    public List<int> okSkillList = new List<int>();
    public List<int> okPassiveList = new List<int>();
    //item id : released (1/0)
    public List<Vec2> secretList = new List<Vec2>();
    public List<int> unlockedEquipList = new List<int>();
    public List<int> unlockedPassiveList = new List<int>();
    public List<RuntimeData_WorldData_KDData> kdData = new List<RuntimeData_WorldData_KDData>();

    public int curWeaponId;
    /// <summary>
    /// The enchant strings are the only reference fields without a default and stay null until they
    /// are set.
    /// </summary>
    public string curWeaponEnchant;
    public int curArmorId;
    public string curArmorEnchant;
    //passive id : stack
    public List<Vec2> passiveIdList = new List<Vec2>();
    //item id : count
    public List<Vec2> curLootedResourceList = new List<Vec2>();
    public float curHP;
    public int curMP;
    public float curShield;
    public int curRage;
    public int curKey;
    public int curGold;
    public int curSoul;
    public int curHPBottleValue;

    public int levelIdx;
    public List<int> levelList = new List<int>();
    public List<int> levelTreasureList = new List<int>();
    public List<bool> hasTreasureList = new List<bool>();
    public List<bool> foundTreasureList = new List<bool>();
    public List<Vector2> levelLoadingPosList = new List<Vector2>();
}
