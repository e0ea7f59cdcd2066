/*
 * Loads the role table from RoleLib.txt under Config.PersistentPath into an array of
 * StaticData_RoleItem rows and serves lookups by role id. InitGameData must run before
 * GetRoleItemById or any use of roleList, because the array is only assigned at the end of
 * parsing. Each non-blank line after the first two is split on tabs into fixed columns. Scalar
 * columns go through Fun conversions, and list-valued columns are broken up with DataUtils
 * helpers. Display names are resolved through the language library when read, so rows store only
 * the text key.
 */
using System.Collections.Generic;
using System.IO;

public class StaticData_RoleLib : GameData
{
    /// <summary>
    /// Null until InitGameData finishes, then holds rows in file order. When ids repeat, that order
    /// decides which row GetRoleItemById returns.
    /// </summary>
    public StaticData_RoleItem[] roleList;

    public StaticData_RoleLib()
    {
        dataName = "StaticData_RoleLib";
    }

    /// <summary>
    /// Reads the whole file, splits it on newline, skips the first two lines and any blank or
    /// whitespace-only line, and builds one item per remaining line. Every data line needs at least
    /// 31 tab-separated fields, because columns 0 to 30 are indexed without a length check.
    /// </summary>
    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_RoleItem> tempList = new List<StaticData_RoleItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/RoleLib.txt");
        string[] contentSpl = content.Split('\n');
        for (int i = 2; i < contentSpl.Length; i++)
        {
            if (string.IsNullOrEmpty(contentSpl[i].Trim())) continue;
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_RoleItem item = new StaticData_RoleItem();
            item.roleId = Fun.GetInt(lineSpl[0]);
            item._roleName = lineSpl[1];
            item.modelResPath = DataUtils.SplitStringToStringList(lineSpl[2]);
            item.bossPortraitPath = lineSpl[3];
            item.modelSize = Fun.GetFloat(lineSpl[4]);
            item.effectSize = Fun.GetFloat(lineSpl[5]);
            item.isBoss = Fun.GetBool(lineSpl[6]);
            item.isDieAnim = Fun.GetBool(lineSpl[7]);
            item.isDieDisappear = Fun.GetBool(lineSpl[8]);
            item.isBlocker = Fun.GetBool(lineSpl[9]);
            item.speed = Fun.GetFloat(lineSpl[10]);
            item.canMove = Fun.GetBool(lineSpl[11]);
            item.canTurnFace = Fun.GetBool(lineSpl[12]);
            item.canAttack = Fun.GetBool(lineSpl[13]);
            item.canBeHit = Fun.GetBool(lineSpl[14]);
            item.canBeHitBack = Fun.GetBool(lineSpl[15]);
            item.canBeHitFly = Fun.GetBool(lineSpl[16]);
            item.canBeHitBreak = Fun.GetBool(lineSpl[17]);
            item.canTakeDamage = Fun.GetBool(lineSpl[18]);
            item.canBeFire = Fun.GetBool(lineSpl[19]);
            item.canBePoison = Fun.GetBool(lineSpl[20]);
            item.canBeFrozen = Fun.GetBool(lineSpl[21]);
            item.canBeShock = Fun.GetBool(lineSpl[22]);
            item.isTriggerBeKill = Fun.GetBool(lineSpl[23]);
            item.moveBrokenObj = lineSpl[24];
            item.lootId = Fun.GetInt(lineSpl[25]);
            // Column 26 holds unlock data. Its first part is a list of item ids, and an optional
            // second part is a list of passive ids. An empty column, or a missing second part,
            // yields empty arrays rather than null, so callers can loop over both without null
            // checks.
            if (!string.IsNullOrEmpty(lineSpl[26]))
            {
                string[] tempSpl = DataUtils.SplitStringToStringListBrace(lineSpl[26]);
                string[] itemCountArr = DataUtils.SplitStringToStringList(tempSpl[0]);
                item.unlockItemList = new int[itemCountArr.Length];
                for (int j = 0; j < itemCountArr.Length; j++)
                {
                    item.unlockItemList[j] = Fun.GetInt(itemCountArr[j]);
                }
                if (tempSpl.Length > 1)
                {
                    itemCountArr = DataUtils.SplitStringToStringList(tempSpl[1]);
                    item.unlockPassiveList = new int[itemCountArr.Length];
                    for (int j = 0; j < itemCountArr.Length; j++)
                    {
                        item.unlockPassiveList[j] = Fun.GetInt(itemCountArr[j]);
                    }
                }
                else
                {
                    item.unlockPassiveList = new int[0];
                }
            }
            else
            {
                item.unlockItemList = new int[0];
                item.unlockPassiveList = new int[0];
            }
            // Column 27 holds a resource value followed by a list of id:count pairs, and both
            // parts are required when the column is non-empty. Example: parts 50 and entries
            // 1001:2 and 1002:1 give resourceValue 50 and resourceLootList (1001, 2), (1002, 1).
            if (!string.IsNullOrEmpty(lineSpl[27]))
            {
                string[] tempSpl = DataUtils.SplitStringToStringListBrace(lineSpl[27]);
                item.resourceValue = Fun.GetInt(tempSpl[0]);
                tempSpl = DataUtils.SplitStringToStringList(tempSpl[1]);
                item.resourceLootList = new Vec2[tempSpl.Length];
                for (int j = 0; j < tempSpl.Length; j++)
                {
                    string[] parSpl = tempSpl[j].Split(':');
                    int itemId = Fun.GetInt(parSpl[0]);
                    int itemCount = Fun.GetInt(parSpl[1]);
                    item.resourceLootList[j] = new Vec2(itemId, itemCount);
                }
            }
            else
            {
                item.resourceLootList = new Vec2[0];
            }
            item.isShowInLib = Fun.GetBool(lineSpl[28]);
            // Column 29 is parsed without an empty check, one integer per list entry.
            string[] preLSpl = DataUtils.SplitStringToStringList(lineSpl[29]);
            item.levelCount = new int[preLSpl.Length];
            for (int j = 0; j < preLSpl.Length; j++)
            {
                item.levelCount[j] = Fun.GetInt(preLSpl[j]);
            }
            // An empty preload column is turned into an empty array explicitly instead of being
            // passed to the split helper.
            item.preloadList = string.IsNullOrEmpty(lineSpl[30]) ? new string[0] : DataUtils.SplitStringToStringList(lineSpl[30]);
            tempList.Add(item);
        }

        roleList = tempList.ToArray();
    }

    /// <summary>
    /// Linear scan that returns the first row with a matching roleId, or null when none matches.
    /// </summary>
    public StaticData_RoleItem GetRoleItemById(int id)
    {
        for (int i = 0; i < roleList.Length; i++)
        {
            if (roleList[i].roleId == id)
            {
                return roleList[i];
            }
        }
        return null;
    }

}

/// <summary>
/// One parsed role row. Underscore-prefixed fields hold language keys that the matching property
/// localizes.
/// </summary>
public class StaticData_RoleItem
{
    public int roleId;
    public string _roleName;
    public string[] modelResPath;
    public string bossPortraitPath;
    public float modelSize;
    public float effectSize;
    public bool isBoss;
    public bool isDieAnim;
    public bool isDieDisappear;
    public bool isBlocker;
    public float speed;
    public bool canMove;
    public bool canTurnFace;
    public bool canAttack;
    public bool canBeHit;
    public bool canBeHitBack;
    public bool canBeHitFly;
    public bool canBeHitBreak;
    public bool canTakeDamage;
    public bool canBeFire;
    public bool canBePoison;
    public bool canBeFrozen;
    public bool canBeShock;
    public bool isTriggerBeKill;
    public string damageEventStr;
    public string moveBrokenObj;
    public int lootId;
    public int[] unlockItemList;
    public int[] unlockPassiveList;
    public int resourceValue;
    public Vec2[] resourceLootList;
    public bool isShowInLib;
    public int[] levelCount;
    public string[] preloadList;

    /// <summary>
    /// Looks up the localized name on every read, using _roleName as the language key; nothing is
    /// cached.
    /// </summary>
    public string roleName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_roleName);
        }
    }
}
