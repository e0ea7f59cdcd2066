/*
 * Loads animation sets per weapon type from WeaponAnimLib.txt and returns them by ENUM_EquipType.
 * Each row maps one weapon type to animation names for movement, hits, blocking, death and
 * revival. It also holds common skill ids and how a weapon effect attaches to a bone. Several
 * columns pack multiple names into one list that is unpacked by position, so the code fixes their
 * minimum entry counts. InitGameData must run before GetWeaponAnimById.
 */
using System.Collections.Generic;
using System.IO;
using EnumDefine;
using UnityEngine;

public class StaticData_WeaponAnimLib : GameData
{
    public StaticData_WeaponAnimItem[] animList;

    public StaticData_WeaponAnimLib()
    {
        dataName = "StaticData_EquipmentLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_WeaponAnimItem> tempList = new List<StaticData_WeaponAnimItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/WeaponAnimLib.txt");
        string[] contentSpl = content.Split('\n');
        // The first two lines and blank lines are skipped. Rows need at least 18 tab-separated
        // fields.
        for (int i = 2; i < contentSpl.Length; i++)
        {
            if (string.IsNullOrEmpty(contentSpl[i].Trim())) continue;
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_WeaponAnimItem item = new StaticData_WeaponAnimItem();
            item.weaponType = (ENUM_EquipType)Fun.GetInt(lineSpl[0]);
            item.idle = lineSpl[1];
            item.run = lineSpl[2];
            item.runFast = lineSpl[3];
            item.evade = lineSpl[4];
            item.jump = lineSpl[5];
            item.hitList = DataUtils.SplitStringToStringList(lineSpl[6]);
            // Column 7 must hold at least two names, for hitback and hitbackIdle. Column 8 must
            // hold at least three, for hitfly, hitfly2 and hitflyLand.
            string[] animStr = DataUtils.SplitStringToStringList(lineSpl[7]);
            item.hitback = animStr[0];
            item.hitbackIdle = animStr[1];
            animStr = DataUtils.SplitStringToStringList(lineSpl[8]);
            item.hitfly = animStr[0];
            item.hitfly2 = animStr[1];
            item.hitflyLand = animStr[2];
            item.standup = lineSpl[9];
            item.pickitem = lineSpl[10];
            item.useitem = lineSpl[11];
            // Blocking is optional. An empty column 12 leaves blockIdle, blockMove, blockFinish
            // and blockHitList null, and column 13 is read only when column 12 has content, so
            // callers must handle null block animations. When present, column 12 needs three
            // names.
            if (!string.IsNullOrEmpty(lineSpl[12]))
            {
                animStr = DataUtils.SplitStringToStringList(lineSpl[12]);
                item.blockIdle = animStr[0];
                item.blockMove = animStr[1];
                item.blockFinish = animStr[2];
                item.blockHitList = DataUtils.SplitStringToStringList(lineSpl[13]);
            }
            
            // Column 14 must hold at least two names, for die and diedisappear.
            animStr = DataUtils.SplitStringToStringList(lineSpl[14]);
            item.die = animStr[0];
            item.diedisappear = animStr[1];
            item.revive = lineSpl[15];
            // Column 16 becomes the common skill id array, one integer per list entry.
            animStr = DataUtils.SplitStringToStringList(lineSpl[16]);
            item.commonSkillId = new int[animStr.Length];
            for (int j = 0; j < animStr.Length; j++)
            {
                item.commonSkillId[j] = Fun.GetInt(animStr[j]);
            }
            // Column 17 starts with a bone slot name, followed by optional position, scale and
            // angle entries. Missing entries default to Vector3.zero, Vector3.one and 0. Example:
            // a slot name alone gives zero position, unit scale and no rotation.
            animStr = DataUtils.SplitStringToStringList(lineSpl[17]);
            item.wpnEffectFollowBoneSlot = animStr[0];
            item.wpnEffectLocalPos = animStr.Length > 1 ? Fun.GetVector3(animStr[1]) : Vector3.zero;
            item.wpnEffectLocalScale = animStr.Length > 2 ? Fun.GetVector3(animStr[2]) : Vector3.one;
            item.wpnEffectLocalEularAngle = animStr.Length > 3 ? Fun.GetFloat(animStr[3]) : 0;
            tempList.Add(item);
        }

        animList = tempList.ToArray();
    }

    /// <summary>
    /// Returns the first row for the given weapon type, or null if no row has it.
    /// </summary>
    public StaticData_WeaponAnimItem GetWeaponAnimById(ENUM_EquipType weaponType)
    {
        for (int i = 0; i < animList.Length; i++)
        {
            if (animList[i].weaponType == weaponType)
            {
                return animList[i];
            }
        }
        return null;
    }

}

/// <summary>
/// Serializable lets Unity serialize instances of this class.
/// </summary>
[System.Serializable]
public class StaticData_WeaponAnimItem
{
    public ENUM_EquipType weaponType;
    public string idle;
    public string run;
    public string runFast;
    public string evade;
    public string jump;
    public string[] hitList;
    public string hitback;
    public string hitbackIdle;
    public string hitfly;
    public string hitfly2;
    public string hitflyLand;
    public string standup;
    public string pickitem;
    public string useitem;
    public string blockIdle;
    public string blockMove;
    public string[] blockHitList;
    public string blockFinish;
    public string die;
    public string diedisappear;
    public string revive;
    public int[] commonSkillId;
    public string wpnEffectFollowBoneSlot;
    public Vector3 wpnEffectLocalPos;
    public Vector3 wpnEffectLocalScale;
    public float wpnEffectLocalEularAngle;
}
