/*
 * Loads passive definitions from RolePassiveLib.txt. Each row becomes description keys, trigger
 * types, six per-star parameter strings, and upgrade costs padded to
 * Config.PASSIVE_UPGRADELEVEL_CAP levels. InitGameData must run first, and GetPassiveById then
 * scans passiveList. The description properties combine the stored per-level parameter lists with
 * the player's current level from RuntimeDataManager.passiveData, so their text changes as that
 * level changes.
 */
using System.Collections.Generic;
using System.IO;
using EnumDefine;

public class StaticData_RolePassiveLib : GameData
{
    public StaticData_RolePassiveItem[] passiveList;

    public StaticData_RolePassiveLib()
    {
        dataName = "StaticData_RolePassiveLib";
    }

    /// <summary>
    /// Uses the same layout as the other tables: the first two lines and blank lines are skipped,
    /// and columns are tab-separated. Each row needs at least 24 fields, because columns 0 to 23
    /// are read directly.
    /// </summary>
    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_RolePassiveItem> temp = new List<StaticData_RolePassiveItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/RolePassiveLib.txt");
        string[] contentSpl = content.Split('\n');
        for (int i = 2; i < contentSpl.Length; i++)
        {
            if (string.IsNullOrEmpty(contentSpl[i].Trim())) continue;
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_RolePassiveItem item = new StaticData_RolePassiveItem();
            item.passiveId = Fun.GetInt(lineSpl[0]);
            item._passiveName = lineSpl[1];
            item._passiveDes = lineSpl[2];
            // Column 3 is split into one parameter string per level. Each entry is split again
            // later to fill the description's format slots. An empty column gives an empty array.
            if (!string.IsNullOrEmpty(lineSpl[3]))
            {
                string[] tempSpl = DataUtils.SplitStringToStringListBrace(lineSpl[3]);
                item._passiveDesParamList = new string[tempSpl.Length];
                for (int j = 0; j < tempSpl.Length; j++)
                {
                    item._passiveDesParamList[j] = tempSpl[j];
                }
            }
            else
            {
                item._passiveDesParamList = new string[0];
            }
            item._passiveLockDes = lineSpl[4];
            item.passiveDesigner = lineSpl[5];
            item.isItemPassive = Fun.GetBool(lineSpl[6]);
            item.passiveResId = Fun.GetInt(lineSpl[7]);
            item.passiveItemPieceId = Fun.GetInt(lineSpl[8]);
            item.passiveType = (ENUM_RolePassiveType)Fun.GetInt(lineSpl[9]);
            item.passiveMaxStack = Fun.GetInt(lineSpl[10]);
            // Trigger names go through Enum.Parse, which matches member names case-sensitively and
            // throws on an unknown name. Empty entries become E_None.
            string[] triTypeStr = DataUtils.SplitStringToStringList(lineSpl[11]);
            item.triggerType = new ENUM_RolePassiveTriggerType[triTypeStr.Length];
            for (int j = 0; j < triTypeStr.Length; j++)
            {
                if (!string.IsNullOrEmpty(triTypeStr[j]))
                {
                    item.triggerType[j] = (ENUM_RolePassiveTriggerType)System.Enum.Parse(typeof(ENUM_RolePassiveTriggerType), triTypeStr[j]);
                }
                else
                {
                    item.triggerType[j] = ENUM_RolePassiveTriggerType.E_None;
                }
            }
            item.triggerParam = lineSpl[12];
            item.effect = lineSpl[13];
            item.maxStar = Fun.GetInt(lineSpl[14]);
            // Columns 15 to 20 give parameters for six stars, and an empty column inherits the
            // previous star's value. Example: 10, empty, 20, empty, empty, empty gives 10, 10, 20,
            // 20, 20, 20. Column 15 has no fallback.
            item.paramList = new string[6];
            item.paramList[0] = lineSpl[15];
            item.paramList[1] = string.IsNullOrEmpty(lineSpl[16]) ? item.paramList[0] : lineSpl[16];
            item.paramList[2] = string.IsNullOrEmpty(lineSpl[17]) ? item.paramList[1] : lineSpl[17];
            item.paramList[3] = string.IsNullOrEmpty(lineSpl[18]) ? item.paramList[2] : lineSpl[18];
            item.paramList[4] = string.IsNullOrEmpty(lineSpl[19]) ? item.paramList[3] : lineSpl[19];
            item.paramList[5] = string.IsNullOrEmpty(lineSpl[20]) ? item.paramList[4] : lineSpl[20];

            // Both upgrade arrays always get Config.PASSIVE_UPGRADELEVEL_CAP entries, however many
            // levels the row lists.
            item.upgradeMaterialList = new string[Config.PASSIVE_UPGRADELEVEL_CAP];
            item.upgradePriceList = new int[Config.PASSIVE_UPGRADELEVEL_CAP];
            string[] materialSpl = DataUtils.SplitStringToStringList(lineSpl[21]);
            string[] lvUpSpl = DataUtils.SplitStringToStringListBrace(lineSpl[22]);
            string[] priceSpl = DataUtils.SplitStringToStringList(lineSpl[23]);
            // lastValChar starts at the first level entry, so levels past the listed ones repeat
            // the last listed entry. This requires lvUpSpl to have at least one entry.
            string lastValChar = lvUpSpl[0];
            int lastV = 0;
            for (int j = 0; j < Config.PASSIVE_UPGRADELEVEL_CAP; j++)
            {
                string upLine = string.Empty;

                string lvUpChar = j < lvUpSpl.Length ? lvUpSpl[j] : lastValChar;
                lastValChar = lvUpChar;
                string[] tempLvUpSpl = DataUtils.SplitStringToStringList(lvUpChar);
                // For each material name, the count at the same position in this level's list is
                // read, so every level list needs at least as many entries as there are materials.
                // Only positive counts are appended, as [name:count]. Example: with materials A
                // and B, counts 2 and 0 give [A:2], and counts 3 and 1 give [A:3][B:1].
                for (int k = 0; k < materialSpl.Length; k++)
                {
                    int valCount = Fun.GetInt(tempLvUpSpl[k]);
                    if (valCount > 0)
                    {
                        upLine += "[" + materialSpl[k] + ":" + valCount + "]";
                    }
                }
                item.upgradeMaterialList[j] = upLine;

                // Levels past the end of the price list repeat the previous level's price. With
                // prices 100 and 200 and a cap of 3, the levels get 100, 200, 200. With no price
                // entries at all, every level gets 0, since lastV starts at 0.
                item.upgradePriceList[j] = j < priceSpl.Length ? Fun.GetInt(priceSpl[j]) : lastV;
                lastV = item.upgradePriceList[j];
            }
            temp.Add(item);
        }

        passiveList = temp.ToArray();
    }

    /// <summary>
    /// Returns the first match by passiveId, or null.
    /// </summary>
    public StaticData_RolePassiveItem GetPassiveById(int id)
    {
        for (int i = 0; i < passiveList.Length; i++)
        {
            if (passiveList[i].passiveId == id)
            {
                return passiveList[i];
            }
        }
        return null;
    }

}

public class StaticData_RolePassiveItem
{
    public int passiveId;
    public string _passiveName;
    public string _passiveDes;
    public string[] _passiveDesParamList;
    public string _passiveLockDes;
    public string passiveDesigner;
    public bool isItemPassive;
    public int passiveResId;
    public int passiveItemPieceId;
    public ENUM_RolePassiveType passiveType;
    public int passiveMaxStack;
    public ENUM_RolePassiveTriggerType[] triggerType;
    public string triggerParam;
    public string effect;
    public int maxStar;
    public string[] paramList;
    public string[] upgradeMaterialList;
    public int[] upgradePriceList;

    public string passiveName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_passiveName);
        }
    }

    /// <summary>
    /// Rows with maxStar of 0 or less show the plain localized text. Otherwise the current level
    /// picks an entry from _passiveDesParamList, clamped to the last entry; for example, level 5
    /// with three entries uses index 2. That entry's values fill the localized format string. Only
    /// 1 to 3 values are supported, and any other count returns the unformatted text.
    /// </summary>
    public string passiveDes
    {
        get
        {
            if (maxStar <= 0)
            {
                return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
            }

            int curLv = RuntimeDataManager.passiveData.GetPassiveLevel(passiveId);
            if (curLv >= _passiveDesParamList.Length)
            {
                curLv = _passiveDesParamList.Length - 1;
            }

            string desChar = _passiveDesParamList[curLv];
            string[] desParamList = DataUtils.SplitStringToStringList(desChar);
            if (desParamList.Length == 1)
            {
                return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), desParamList[0]);
            }
            else if (desParamList.Length == 2)
            {
                return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), desParamList[0], desParamList[1]);
            }
            else if (desParamList.Length == 3)
            {
                return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), desParamList[0], desParamList[1], desParamList[2]);
            }
            else
            {
                return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
            }
        }
    }

    public string passiveLockDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_passiveLockDes);
        }
    }

    /// <summary>
    /// Builds the description for a chosen level and colors each value against the current level: a
    /// higher target is wrapped in a green tag, a lower one in red, and the current level is left
    /// plain. The clamped current level is used only for that comparison. tarLv indexes
    /// _passiveDesParamList directly, so it must be a valid index. Example: with current level 1
    /// and target 2, every value is wrapped in the green tag.
    /// </summary>
    public string GetPassiveDesByLevel(int tarLv)
    {
        if (maxStar <= 0)
        {
            return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
        }

        int curLv = RuntimeDataManager.passiveData.GetPassiveLevel(passiveId);
        if (curLv >= _passiveDesParamList.Length)
        {
            curLv = _passiveDesParamList.Length - 1;
        }

        string desChar = _passiveDesParamList[tarLv];
        string[] desParamList = DataUtils.SplitStringToStringList(desChar);
        string spChar = tarLv > curLv ? "<color=#008000ff>" : tarLv < curLv ? "<color=#ff0000ff>" : string.Empty;
        string spEndChar = tarLv == curLv ? string.Empty : "</color>";

        if (desParamList.Length == 1)
        {
            return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), (spChar + desParamList[0] + spEndChar));
        }
        else if (desParamList.Length == 2)
        {
            return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), (spChar + desParamList[0] + spEndChar), (spChar + desParamList[1] + spEndChar));
        }
        else if (desParamList.Length == 3)
        {
            return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), (spChar + desParamList[0] + spEndChar), (spChar + desParamList[1] + spEndChar), (spChar + desParamList[2] + spEndChar));
        }
        else
        {
            return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
        }
    }
}
