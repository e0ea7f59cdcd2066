/*
 * Loads talent definitions from TalentLib.txt, and a talent map from TalentMap.txt and
 * TalentMapLine.txt. StaticData_TalentLib holds each talent's text keys, type, stack limit and two
 * raw parameter strings. StaticData_TalentMap holds map nodes, each with a talent id, integer
 * position, cost, condition ids and line ids. It also holds separate line records with a start
 * position and an offset. Both classes offer linear lookups by id and need InitGameData to run
 * first.
 */
using System.Collections.Generic;
using System.IO;
using EnumDefine;
using UnityEngine;

public class StaticData_TalentLib : GameData
{
    public StaticData_TalentItem[] talentList;

    public StaticData_TalentLib()
    {
        dataName = "StaticData_RoleTalentLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_TalentItem> tempList = new List<StaticData_TalentItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/TalentLib.txt");
        string[] contentSpl = content.Split('\n');
        // Skips the first two lines and blank lines. Each row needs at least eight tab-separated
        // fields.
        for (int i = 2; i < contentSpl.Length; i++)
        {
            if (string.IsNullOrEmpty(contentSpl[i].Trim())) continue;
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_TalentItem item = new StaticData_TalentItem();
            item.talentId = Fun.GetInt(lineSpl[0]);
            item._talentName = lineSpl[1];
            item._talentDes = lineSpl[2];
            item.talentIcon = lineSpl[3];
            // The integer column is cast straight to ENUM_TalentType, so a number with no matching
            // member is kept as an unnamed enum value.
            item.talentType = (ENUM_TalentType)Fun.GetInt(lineSpl[4]);
            item.talentMaxStack = Fun.GetInt(lineSpl[5]);
            item.param1 = lineSpl[6];
            item.param2 = lineSpl[7];
            tempList.Add(item);
        }

        talentList = tempList.ToArray();
    }

    public StaticData_TalentItem GetTalentById(int id)
    {
        for (int i = 0; i < talentList.Length; i++)
        {
            if (talentList[i].talentId == id)
            {
                return talentList[i];
            }
        }
        return null;
    }

}

public class StaticData_TalentItem
{
    public int talentId;
    public string _talentName;
    public string _talentDes;
    public string talentIcon;
    public ENUM_TalentType talentType;
    public int talentMaxStack;
    public string param1;
    public string param2;

    public string talentName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_talentName);
        }
    }

    public string talentDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_talentDes);
        }
    }
}

public class StaticData_TalentMap : GameData
{
    public StaticData_TalentMapItem[] talentMapList;
    public StaticData_TalentMapLine[] mapLineList;

    public StaticData_TalentMap()
    {
        dataName = "StaticData_TalentMapLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        
        List<StaticData_TalentMapItem> itemList = new List<StaticData_TalentMapItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/TalentMap.txt");
        string[] contentSpl = content.Split('\n');
        for (int i = 0; i < (contentSpl.Length - 1); i++)
        {
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_TalentMapItem item = new StaticData_TalentMapItem();
            item.talentMapId = Fun.GetInt(lineSpl[0]);
            item.talentId = Fun.GetInt(lineSpl[1]);
            // The position is read as a Vector2, and each component is passed through Fun.GetInt
            // to store integer coordinates in a Vec2.
            Vector2 _mapPos = Fun.GetVector2(lineSpl[2]);
            item.mapPos = new Vec2(Fun.GetInt(_mapPos.x), Fun.GetInt(_mapPos.y));
            item.costValue = Fun.GetInt(lineSpl[3]);

            // Empty condition or line-id columns give empty arrays, not null.
            if (!string.IsNullOrEmpty(lineSpl[4]))
            {
                string[] talentConditionListChar = DataUtils.SplitStringToStringList(lineSpl[4]);
                item.talentConditionList = new int[talentConditionListChar.Length];
                for (int j = 0; j < talentConditionListChar.Length; j++)
                {
                    item.talentConditionList[j] = Fun.GetInt(talentConditionListChar[j]);
                }
            }
            else
            {
                item.talentConditionList = new int[0];
            }
            if (!string.IsNullOrEmpty(lineSpl[5]))
            {
                string[] lineIdListChar = DataUtils.SplitStringToStringList(lineSpl[5]);
                item.lineIdList = new int[lineIdListChar.Length];
                for (int j = 0; j < lineIdListChar.Length; j++)
                {
                    item.lineIdList[j] = Fun.GetInt(lineIdListChar[j]);
                }
            }
            else
            {
                item.lineIdList = new int[0];
            }
            itemList.Add(item);
        }

        talentMapList = itemList.ToArray();

        List<StaticData_TalentMapLine> lineList = new List<StaticData_TalentMapLine>();
        content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/TalentMapLine.txt");
        contentSpl = content.Split('\n');
        for (int i = 0; i < (contentSpl.Length - 1); i++)
        {
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_TalentMapLine item = new StaticData_TalentMapLine();
            item.lineId = Fun.GetInt(lineSpl[0]);
            item.lineStartPos = Fun.GetVector2(lineSpl[1]);
            item.lineOffset = Fun.GetVector2(lineSpl[2]);
            lineList.Add(item);
        }

        mapLineList = lineList.ToArray();
    }

    /// <summary>
    /// Returns the first match by talentMapId, or null.
    /// </summary>
    public StaticData_TalentMapItem GetTalentMapById(int id)
    {
        for (int i = 0; i < talentMapList.Length; i++)
        {
            if (talentMapList[i].talentMapId == id)
            {
                return talentMapList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first match by lineId, or null.
    /// </summary>
    public StaticData_TalentMapLine GetMapLineById(int id)
    {
        for (int i = 0; i < mapLineList.Length; i++)
        {
            if (mapLineList[i].lineId == id)
            {
                return mapLineList[i];
            }
        }
        return null;
    }
}

public class StaticData_TalentMapItem
{
    public int talentMapId;
    public int talentId;
    public Vec2 mapPos;
    public int costValue;
    public int[] talentConditionList;
    public int[] lineIdList;
}

public class StaticData_TalentMapLine
{
    public int lineId;
    public Vector2 lineStartPos;
    public Vector2 lineOffset;
}
