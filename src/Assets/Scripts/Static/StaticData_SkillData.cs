/*
 * Loads skill definitions from SkillLib.txt into skillList and looks them up by id. InitGameData
 * must run before GetSkillById. Names and descriptions are stored as language keys and localized
 * when read.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class StaticData_SkillLib : GameData
{
    public StaticData_SkillItem[] skillList;

    public StaticData_SkillLib()
    {
        dataName = "StaticData_SkillLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_SkillItem> tempList = new List<StaticData_SkillItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/SkillLib.txt");
        string[] contentSpl = content.Split('\n');
        // The first two lines and blank lines are skipped. Each row needs at least 14
        // tab-separated fields.
        for (int i = 2; i < contentSpl.Length; i++)
        {
            if (string.IsNullOrEmpty(contentSpl[i].Trim())) continue;
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_SkillItem item = new StaticData_SkillItem();
            item.skillId = Fun.GetInt(lineSpl[0]);
            item._skillName = lineSpl[1];
            item._skillDes = lineSpl[2];
            item.skillIcon = lineSpl[3];
            item.isIgnoreCanBreak = Fun.GetBool(lineSpl[4]);
            item.skillMP = Fun.GetInt(lineSpl[5]);
            item.skillRage = Fun.GetInt(lineSpl[6]);
            item.skillCooldown = Fun.GetFloat(lineSpl[7]);
            item.actionName = lineSpl[8];
            item.skillAnimList = DataUtils.SplitStringToStringList(lineSpl[9]);
            item.aiWeight = Fun.GetInt(lineSpl[10]);
            // Column 11 is converted into a UnityEngine Rect by Fun.GetRect.
            item.aiActiveRange = Fun.GetRect(lineSpl[11]);
            item.param1 = lineSpl[12];
            item.param2 = lineSpl[13];
            tempList.Add(item);
        }

        skillList = tempList.ToArray();
    }

    /// <summary>
    /// Returns the first row with a matching skillId, or null.
    /// </summary>
    public StaticData_SkillItem GetSkillById(int id)
    {
        for (int i = 0; i < skillList.Length; i++)
        {
            if (skillList[i].skillId == id)
            {
                return skillList[i];
            }
        }
        return null;
    }

}


/// <summary>
/// Serializable lets Unity serialize instances of this class.
/// </summary>
[System.Serializable]
public class StaticData_SkillItem
{
    public int skillId;
    public string _skillName;
    public string _skillDes;
    public string skillIcon;
    public bool isIgnoreCanBreak;
    public int skillMP;
    public int skillRage;
    public float skillCooldown;
    public string actionName;
    public string[] skillAnimList;
    public int aiWeight;
    public Rect aiActiveRange;
    public string param1;
    public string param2;

    /// <summary>
    /// Localized on every read, using _skillName as the language key.
    /// </summary>
    public string skillName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_skillName);
        }
    }

    public string skillDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_skillDes);
        }
    }

}
