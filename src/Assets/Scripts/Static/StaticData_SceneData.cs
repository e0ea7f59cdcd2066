/*
 * Loads scene definitions from SceneLib.txt and builds a random run layout from them.
 * GetRandomSceneList groups the scenes of one theme by function type and then makes weighted
 * picks. It picks an optional shop, then three or four distinct common scenes, each paired with a
 * distinct treasure scene, and finally a boss. Results are appended to the caller's lists, which
 * are not cleared first.
 */
using System.Collections.Generic;
using System.IO;
using EnumDefine;
using UnityEngine;

public class StaticData_SceneLib : GameData
{
    public StaticData_SceneItem[] sceneList;

    public StaticData_SceneLib()
    {
        dataName = "StaticData_SceneLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_SceneItem> tempList = new List<StaticData_SceneItem>();

        string content = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/SceneLib.txt");
        string[] contentSpl = content.Split('\n');
        // Skips the first two lines and blank lines. Each row needs at least six tab-separated
        // fields.
        for (int i = 2; i < contentSpl.Length; i++)
        {
            if (string.IsNullOrEmpty(contentSpl[i].Trim())) continue;
            string[] lineSpl = contentSpl[i].Split('\t');
            StaticData_SceneItem item = new StaticData_SceneItem();
            item.sceneId = Fun.GetInt(lineSpl[0]);
            item.scenePath = lineSpl[1];
            item.sceneFuncType = (ENUM_SceneFuncType)Fun.GetInt(lineSpl[2]);
            item.sceneThemeType = (ENUM_SceneThemeType)Fun.GetInt(lineSpl[3]);
            item.sceneWeight = Fun.GetInt(lineSpl[4]);
            item.exitCount = Fun.GetInt(lineSpl[5]);
            tempList.Add(item);
        }

        sceneList = tempList.ToArray();
    }

    public StaticData_SceneItem GetSceneDataById(int id)
    {
        for (int i = 0; i < sceneList.Length; i++)
        {
            if (sceneList[i].sceneId == id)
            {
                return sceneList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// levelList receives scene ids in play order: the shop first when isShop is set, then the
    /// common scenes, then the boss. Treasure scene ids go to treasureList instead. Scenes whose
    /// function type is not one of the four handled cases are ignored.
    /// </summary>
    public void GetRandomSceneList(ref List<int> levelList, ref List<int> treasureList, ENUM_SceneThemeType theme, bool isShop)
    {
        List<StaticData_SceneItem> shopList = new List<StaticData_SceneItem>();
        List<StaticData_SceneItem> commonList = new List<StaticData_SceneItem>();
        List<StaticData_SceneItem> treaList = new List<StaticData_SceneItem>();
        List<StaticData_SceneItem> bossList = new List<StaticData_SceneItem>();

        //权重总值
        int shopWeight = 0;
        int commonListWeight = 0;
        int treaListWeight = 0;
        int bossListWeight = 0;
        for (int i = 0; i < sceneList.Length; i++)
        {
            if (sceneList[i].sceneThemeType == theme)
            {
                switch (sceneList[i].sceneFuncType)
                {
                    case ENUM_SceneFuncType.E_Common:
                        commonList.Add(sceneList[i]);
                        commonListWeight += sceneList[i].sceneWeight;
                        break;
                    case ENUM_SceneFuncType.E_Treasure:
                        treaList.Add(sceneList[i]);
                        treaListWeight += sceneList[i].sceneWeight;
                        break;
                    case ENUM_SceneFuncType.E_Boss:
                        bossList.Add(sceneList[i]);
                        bossListWeight += sceneList[i].sceneWeight;
                        break;
                    case ENUM_SceneFuncType.E_Shop:
                        shopList.Add(sceneList[i]);
                        shopWeight += sceneList[i].sceneWeight;
                        break;
                }
            }
        }

        int rand = 0;

        //先找商店
        if (isShop)
        {
            // This is a weighted pick. Integer Random.Range excludes its maximum, so rand falls
            // between 0 and total minus 1, and each scene's weight is subtracted until rand lands
            // inside one. Example: with weights 5, 3, 2 and rand 7, the first is skipped (7
            // becomes 2) and the second is picked.
            rand = Random.Range(0, shopWeight);
            for (int i = 0; i < shopList.Count; i++)
            {
                if (rand < shopList[i].sceneWeight)
                {
                    levelList.Add(shopList[i].sceneId);
                    break;
                }
                else
                {
                    rand -= shopList[i].sceneWeight;
                }
            }
        }
        //最终关卡只有1个boss
        if (theme != ENUM_SceneThemeType.E_Final)
        {
            //随机剩余的3-4个关卡，不考虑商店关卡的情况
            int remainCount = Random.Range(3, 5);
            for (int i = 0; i < remainCount; i++)
            {
                rand = Random.Range(0, commonListWeight);
                for (int j = 0; j < commonList.Count; j++)
                {
                    if (rand < commonList[j].sceneWeight)
                    {
                        levelList.Add(commonList[j].sceneId);
                        // Removing the chosen scene and its weight makes later rounds pick without
                        // repetition. Once the list is empty, Random.Range(0, 0) returns 0 and the
                        // empty loop adds nothing, so the result can hold fewer scenes than
                        // rounds.
                        commonListWeight -= commonList[j].sceneWeight;
                        commonList.RemoveAt(j);
                        break;
                    }
                    else
                    {
                        rand -= commonList[j].sceneWeight;
                    }
                }

                //增加回忆关卡
                rand = Random.Range(0, treaListWeight);
                for (int j = 0; j < treaList.Count; j++)
                {
                    if (rand < treaList[j].sceneWeight)
                    {
                        treasureList.Add(treaList[j].sceneId);
                        treaListWeight -= treaList[j].sceneWeight;
                        treaList.RemoveAt(j);
                        break;
                    }
                    else
                    {
                        rand -= treaList[j].sceneWeight;
                    }
                }
            }
        }
        // At most one boss is picked. When no boss scene of this theme has a positive weight,
        // nothing is added.
        rand = Random.Range(0, bossListWeight);
        for (int i = 0; i < bossList.Count; i++)
        {
            if (rand < bossList[i].sceneWeight)
            {
                levelList.Add(bossList[i].sceneId);
                break;
            }
            else
            {
                rand -= bossList[i].sceneWeight;
            }
        }

    }

}

public class StaticData_SceneItem
{
    public int sceneId;
    public string scenePath;
    public ENUM_SceneFuncType sceneFuncType;
    public ENUM_SceneThemeType sceneThemeType;
    public int sceneWeight;
    public int exitCount;
}
