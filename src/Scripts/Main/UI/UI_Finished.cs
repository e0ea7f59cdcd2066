/*
 * Builds the end-of-run screen and commits the run's results to persistent data.
 * Update_FinishedPanel fills the result text, loot icons, soul count and passive list from the
 * main player. It then unlocks equipment and passives, adds inventory resources, updates and saves
 * world data, resets the combat field runtime data and deletes the combat field save file. Loot
 * icons come from a pool and are returned by Dispose_FinishedPanel, which the restart button calls
 * before restarting; passive rows are kept and reused between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.UI;

public class UI_Finished:MonoBehaviour
{
    public Text finishText;
    public Text soulText;
    public Text inventoryCountText;
    public Transform lootItemRoot;
    public Text passiveCountText;
    public Transform detail_PassiveRoot;
    public UI_PlayerInfo_Detail_PassiveItem detail_PassiveItemPrefab;

    public GameObject inventoryDetailPanelGO;
    public GameObject passivePanelGO;

    /// <summary>
    /// Loot icons taken from UIUtils.GetLootItem for the current display; Dispose_FinishedPanel
    /// returns each of them to ObjectPool.
    /// </summary>
    private List<UI_LootItemIcon> lootItemList = new List<UI_LootItemIcon>();

    /// <summary>
    /// Passive rows instantiated from the prefab, kept across calls so later results reuse them;
    /// rows beyond the current count are destroyed after each fill.
    /// </summary>
    private List<UI_PlayerInfo_Detail_PassiveItem> detail_PassiveItemList = new List<UI_PlayerInfo_Detail_PassiveItem>();

    #region Event Call Back
    /// <summary>
    /// Must run while the main player and combat field data still hold the finished run, because it
    /// reads them for display and saving and then resets the combat field data near its end.
    /// </summary>
    public void Update_FinishedPanel(bool isWin)
    {
        finishText.text = isWin?StaticDataManager.languageLib.GetLanaguage("uiText_Finish_victory"):StaticDataManager.languageLib.GetLanaguage("uiText_Finish_failed");

        lootItemList.Clear();
        //Init inventory
        int lootItemCount=0;
        // Sum of stack counts, unlike lootItemCount which counts distinct entries; e.g. entries
        // {a:3, b:2} give 2 icons and a total of 5.
        int totalItemCount=0;
        CombatRole_Player player = CombatFieldInfo.instance.mainPlayer;
        foreach (KeyValuePair<int, int> keyValue in CombatFieldInfo.instance.mainPlayer.inventory.inventoryDic)
        {
            UI_LootItemIcon lootItemIcon = UIUtils.GetLootItem();
            lootItemIcon.transform.SetParent(lootItemRoot);
            lootItemIcon.transform.localScale = Vector3.one;
            lootItemIcon.UpdateLootItemHas(keyValue.Key, true, keyValue.Value);
            lootItemList.Add(lootItemIcon);
            lootItemCount++;
            totalItemCount += keyValue.Value;
        }

        inventoryCountText.text = "" + totalItemCount;

        // Height grows by 150 for every seven entries and never drops below 535: 10 entries give
        // 10/7+1 = 2 steps, 300, so 535 is used; 28 entries give 5 steps, 750.
        lootItemRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(966, Mathf.Max(150*(lootItemCount/7+1), 535));



        //Init soul
        soulText.text = "" + RuntimeDataManager.combatFieldData.mainPlayerGetSoul;



        //Init Passive
        int passiveCount = 0;
        for (int i = 0; i < player.passiveManager.passiveList.Count; i++)
        {
            StaticData_RolePassiveItem passiveItem = player.passiveManager.passiveList[i].passiveData;
            // Passives with these listed IDs are left out of both the displayed list and the
            // count.
            if (passiveItem.passiveId == 3012002 || passiveItem.passiveId == 3012000 || passiveItem.passiveId == 3012001 || passiveItem.passiveId == 3012003 || passiveItem.passiveId == 3990001)
            {
                continue;
            }
            UI_PlayerInfo_Detail_PassiveItem itemIcon=null;
            // Reuse the existing row at this index when there is one, otherwise instantiate a new
            // row and attach it under the passive root.
            if (passiveCount >= detail_PassiveItemList.Count)
            {
                itemIcon = Instantiate(detail_PassiveItemPrefab);
                itemIcon.transform.SetParent(detail_PassiveRoot);
                itemIcon.transform.localScale = Vector3.one;
                detail_PassiveItemList.Add(itemIcon);
            }
            else
            {
                itemIcon = detail_PassiveItemList[passiveCount];
            }
            string passiveName = player.passiveManager.passiveList[i].passiveData.passiveName;
            string passiveDes = player.passiveManager.passiveList[i].passiveData.passiveDes;
            // A revive passive that has already been used gets the localized used marker appended
            // to its description in parentheses.
            if(player.passiveManager.passiveList[i] is RolePassiveItem_Revive)
            {
                RolePassiveItem_Revive passive = (RolePassiveItem_Revive)player.passiveManager.passiveList[i];
                if (passive.isUsedRevive)
                {
                    passiveDes = passiveDes + "(" + StaticDataManager.languageLib.GetLanaguage("isUsed")+")";
                }
            }
            itemIcon.UpdatePassiveItem(passiveName, passiveDes);
            passiveCount++;
        }
        // Two rows per line at 200 each, rounded up, with a minimum of 584: 5 passives give
        // 5/2+5%2 = 3 lines, 600.
        detail_PassiveRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Max(584, 200 * (passiveCount / 2 + passiveCount % 2)));
        // Walks backwards so RemoveAt does not shift indices still to be visited; destroys rows
        // left over from an earlier call that had more passives.
        for (int i = detail_PassiveItemList.Count - 1; i >= passiveCount; i--)
        {
            GameObject.Destroy(detail_PassiveItemList[i].gameObject);
            detail_PassiveItemList.RemoveAt(i);
        }
        passiveCountText.text = passiveCount.ToString();






        //save data
        List<Vec2> resourceList = new List<Vec2>();
        foreach (KeyValuePair<int, int> keyValue in CombatFieldInfo.instance.mainPlayer.inventory.inventoryDic)
        {
            
            // Each inventory entry becomes a Vec2 of item key and count for AddResource.
            resourceList.Add(new Vec2(keyValue.Key, keyValue.Value));
        }

        for (int i = 0; i < RuntimeDataManager.combatFieldData.unlockedEquipList.Count; i++)
        {
            RuntimeDataManager.equipData.UnlockEquip(RuntimeDataManager.combatFieldData.unlockedEquipList[i]);
        }
        // Unlocks from the run are applied to the equipment and passive data before each is saved.
        RuntimeDataManager.equipData.SaveData();

        for (int i = 0; i < RuntimeDataManager.combatFieldData.unlockedPassiveList.Count; i++)
        {
            RuntimeDataManager.passiveData.UnlockPassive(RuntimeDataManager.combatFieldData.unlockedPassiveList[i]);
        }
        RuntimeDataManager.passiveData.SaveData();


        RuntimeDataManager.resouceItemData.AddResource(resourceList);
        RuntimeDataManager.worldData.SetCurSoul(CombatFieldInfo.instance.mainPlayer.soul, false);
        if (isWin)
        {
            RuntimeDataManager.worldData.SetIsFinishedNormalLevels();
        }
        RuntimeDataManager.worldData.UpdateKDData(RuntimeDataManager.combatFieldData.kdData);
        RuntimeDataManager.worldData.SaveRuntimeData();
        RuntimeDataManager.UpdateUserData(false, true, false, true, false, false);
        // Comes after every read of the combat field data above, including the unlocked lists and
        // kdData; moving it earlier would save the reset values instead of the run's.
        RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();

        // Removes the combat field save file from the persistent path once the run's results have
        // been committed.
        if (File.Exists(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt"))
        {
            File.Delete(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt");
        }


        inventoryDetailPanelGO.gameObject.SetActive(false);
        passivePanelGO.gameObject.SetActive(false);
        // Plays the win or lose start cue and switches the background music to the matching track.
        SoundCue.PlayPrefabAndDestroy("BGM/" + (isWin?"BGM_Win_Start":"BGM_Lose_Start"));
        BGMManager.instance.StartBGM("Audio/BGM/" + (isWin?"BGM_Win_01":"BGM_Lose_01"));
    }

    /// <summary>
    /// Returns every pooled loot icon and empties the list; passive rows are left in place for
    /// reuse.
    /// </summary>
    public void Dispose_FinishedPanel()
    {
        for(int i = 0; i < lootItemList.Count; i++)
        {
            ObjectPool.instance.RecycleObject(lootItemList[i].transform);
        }
        lootItemList.Clear();
    }
    #endregion

    #region Button call back
    /// <summary>
    /// Pooled icons are returned before the panel hides and the game restarts.
    /// </summary>
    public void OnBTNCallback_Restart()
    {
        Dispose_FinishedPanel();
        UIManager.instance.combatfieldPanel.inputPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
        GameStarter.instance.RestartGame(true);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }
    
    public void OnBTNCallback_OpenInventory()
    {
        inventoryDetailPanelGO.gameObject.SetActive(true);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void OnBTNCallback_CloseInventory()
    {
        inventoryDetailPanelGO.gameObject.SetActive(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    public void OnBTNCallback_OpenPassiveList()
    {
        passivePanelGO.gameObject.SetActive(true);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void OnBTNCallback_ClosePassiveList()
    {
        passivePanelGO.gameObject.SetActive(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
    #endregion
}
