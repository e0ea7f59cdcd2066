/*
 * Relays multiplayer game flow over Photon RPCs: restarting the run, waiting for every player to
 * load a map, moving the party to the next level or treasure zone, and spawning or consuming
 * chests, single items and loot by PhotonView id. Methods prefixed Master_ keep counts on the
 * instance that receives them, in loadedCount and leaveZoneDic, and broadcast a follow-up RPC to
 * all players once the count reaches the room's player count. OnStartMultiPlay resets loadedCount,
 * each Master_OnLoadedMap adds one, and OnAllPlayerLoadedMap clears both counters for the new map.
 * OnPlayerMoveOutFinished is a plain method that picks the next scene and announces it with
 * OnStartLoadNewScene or OnGameFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiPlay_Logic : Photon.MonoBehaviour {

    /// <summary>
    /// Set in Awake; other code reaches the RPC hub through this.
    /// </summary>
    public static  MultiPlay_Logic instance;

    void Awake(){
        // Keeps this object and its photonView alive across the scene loads that RestartGame and
        // LoadNewZone cause, so later RPCs still find it.
        DontDestroyOnLoad(gameObject);
        instance = this;
    }


    /// <summary>
    /// Number of Master_OnLoadedMap reports since the last reset, compared against the player
    /// count.
    /// </summary>
    private int loadedCount = 0;

    [PunRPC]
    public void OnStartMultiPlay(){
        // Removes the saved combat-field file before the restart, so no earlier save remains.
        if(System.IO.File.Exists(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt")){
            System.IO.File.Delete(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt" );
        }

        GameStarter.instance.RestartGame(true);
        // Cleared after RestartGame so load reports for the new run start from zero.
        loadedCount = 0;
    }

    [PunRPC]
    public void Master_OnLoadedMap(string sceneName){
        loadedCount++;
        // With 3 players, the third report broadcasts; the count resets only when
        // OnAllPlayerLoadedMap runs here.
        if(loadedCount >= PhotonNetwork.playerList.Length){
            photonView.RPC("OnAllPlayerLoadedMap",PhotonTargets.All);
        }
    }

    [PunRPC]
    public void OnAllPlayerLoadedMap(){
        GameStarter.instance.OnAllPlayerLoadedLevel();
        // Leave-zone occupancy from the previous map must not carry over.
        leaveZoneDic.Clear();
        loadedCount = 0;
    }

    /// <summary>
    /// Leave zone index mapped to the number of players currently inside that zone.
    /// </summary>
    Dictionary<int,int> leaveZoneDic = new Dictionary<int, int>();

    [PunRPC]
    public void Master_OnPlayerMoveIntoLeaveZone(int leaveZoneIdx){
        Debug.Log("move in leave zone");
        if(leaveZoneDic.ContainsKey(leaveZoneIdx)){
            leaveZoneDic[leaveZoneIdx] += 1;
        }else{
            leaveZoneDic.Add(leaveZoneIdx,1);
        }

        // The party leaves only when every player stands in the same zone: with 2 players both in
        // zone 3, the count reaches 2 and all clients move out.
        if(leaveZoneDic[leaveZoneIdx] >= PhotonNetwork.playerList.Length){
            photonView.RPC("OnPlayerMoveOut",PhotonTargets.All);
        }
    }


    [PunRPC]
    public void Master_OnPlayerLeaveLeaveZone(int leaveZoneIdx){
        if(leaveZoneDic.ContainsKey(leaveZoneIdx)){
            // Clamped at zero so an extra leave report cannot go negative; indices never entered
            // are ignored.
            leaveZoneDic[leaveZoneIdx] = Mathf.Max(0,leaveZoneDic[leaveZoneIdx] - 1);
        }
    }

    [PunRPC]
    public void OnPlayerMoveOut(){
        // Each client moves out its own main player.
        CombatFieldInfo.instance.mainPlayer.OnPlayerMoveOut();
    }

    /// <summary>
    /// Called locally, not as an RPC; an E_NextLevel leave zone advances the level, and any other
    /// leave type sends everyone to the treasure zone.
    /// </summary>
    public void OnPlayerMoveOutFinished(CombatField_ZoneItem_Leave leaveZone){

        if(leaveZone.leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel){
            // Disposes the current zone, then every zone linked from its E_NextZone leave zones.
            CombatFieldInfo.instance.curZone.ZoneDispose();
            //dispose all zones
            for(int i=0;i<CombatFieldInfo.instance.curZone.zoneData.leaveZoneList.Count;i++){
                if(CombatFieldInfo.instance.curZone.zoneData.leaveZoneList[i].leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone
                    && CombatFieldInfo.instance.curZone.zoneData.leaveZoneList[i].nextZone != null){
                    CombatFieldInfo.instance.curZone.zoneData.leaveZoneList[i].nextZone.ZoneDispose();
                }
            }

			// Incremented before the end check, so it also advances on the final exit.
			RuntimeDataManager.combatFieldData.curLevel ++;
			bool isEndGame = false;
			// When curlevelIdx has run past levelList, the game ends if curScenePrefixIdx has also
			// reached themeList's count; otherwise ResetLevelList runs before levelList is indexed
			// below.
			if(GameStarter.instance.curlevelIdx >= GameStarter.instance.levelList.Count){
                if(RuntimeDataManager.combatFieldData.curScenePrefixIdx >= RuntimeDataManager.combatFieldData.themeList.Count){
                    isEndGame = true;
                }else{
                    GameStarter.instance.ResetLevelList();
                }
			}

			if(isEndGame){
                photonView.RPC("OnGameFinished",PhotonTargets.All);
			}else{
                // Progress is saved only in offline mode.
                if(PhotonNetwork.offlineMode){
                    RuntimeDataManager.SaveCurrentCombatFieldData();
                }
				// The scene is read at curlevelIdx and then the index advances, so it points at
				// the next unplayed entry.
				StaticData_SceneItem sceneData = StaticDataManager.sceneLib.GetSceneDataById(GameStarter.instance.levelList[GameStarter.instance.curlevelIdx]);
				GameStarter.instance.curlevelIdx ++;

				string treasureLevelStr  = string.Empty;
				// A scene with more than one exit also gets a treasure level drawn without
				// replacement; with an empty levelTreasureList, Random.Range(0,0) returns 0, the
				// guard fails and treasureLevelStr stays empty.
				if(sceneData.exitCount > 1){
					int idx = Random.Range(0,GameStarter.instance.levelTreasureList.Count);
					if(idx < GameStarter.instance.levelTreasureList.Count){
						treasureLevelStr = StaticDataManager.sceneLib.GetSceneDataById(GameStarter.instance.levelTreasureList[idx]).scenePath;
						GameStarter.instance.levelTreasureList.RemoveAt(idx);
					}
				}


                // Every client, including this one, loads both scenes through OnStartLoadNewScene.
                photonView.RPC("OnStartLoadNewScene",PhotonTargets.All,sceneData.scenePath,treasureLevelStr);
			}

		}else{
            photonView.RPC("OnPlayerMoveInTreausreZone",PhotonTargets.All);
		}
    }

    [PunRPC]
    public void OnGameFinished(){
        UIManager.instance.combatfieldPanel.ShowVictoryPanel();
    }

    [PunRPC]
    public void OnPlayerMoveInTreausreZone(){
        CombatFieldInfo.instance.mainPlayer.OnMoveInTreausreZone();
    }

    [PunRPC]
    public void OnStartLoadNewScene(string newZone,string newTreasure){
        GameStarter.instance.LoadNewZone(newZone,newTreasure);
    }

    [PunRPC] 
    public void OnOpenChest(int actObjPhotonId){
        // Objects are matched across clients by PhotonView id; a view that no longer exists ends
        // the call quietly.
        PhotonView pv = PhotonView.Find(actObjPhotonId);
        if(pv == null){
            return;
        }

        ActiveObject_Chest chest =  pv.GetComponent<ActiveObject_Chest>();
        // The chest opens here through MasterOpenChest, and the other clients are told through
        // ClientOpenChest.
        chest.MasterOpenChest();
        chest.photonView.RPC("ClientOpenChest",PhotonTargets.Others);
    }



    [PunRPC]
    public void OnActiveSingleItem(int roleViewId,int singleItemViewId,int disCount){
        PhotonView pv = PhotonView.Find(roleViewId);
        if(pv == null){
            return;
        }
        PhotonView itemPv =  PhotonView.Find(singleItemViewId);
        if(itemPv == null){
            return;
        }
        CombatRole_Player role = pv.GetComponent<CombatRole_Player>();
        ActiveObject_SingleItem item = itemPv.GetComponent<ActiveObject_SingleItem>();

        Debug.Log("Active Single Item !!!");
        // The item's own data and param are applied to the role found by roleViewId.
        CombatFieldUtils.ActiveLootItemForRole(role,item.itemData,item.param,"0");


        // Disposed on all clients once applied, so the item disappears everywhere.
        item.photonView.RPC("Dispose",PhotonTargets.All);
    }



    [PunRPC]
    public void OnPickUpLoot(int actorId, int rolePhotonId,int lootPhotonId){
        PhotonView rolePv = PhotonView.Find(rolePhotonId);
        if(rolePv == null){
            return;
        }
        PhotonView itemPv =  PhotonView.Find(lootPhotonId);
        if(itemPv == null){
            return;
        }
        // The call also stops if no player matches actorId.
        PhotonPlayer remotePlayer = PhotonPlayer.Find(actorId);
        if(remotePlayer == null){
            return;
        }

        CombatRole_Player role = rolePv.GetComponent<CombatRole_Player>();
        LootItem item = itemPv.GetComponent<LootItem>();
        StaticData_LootItem itemData = StaticDataManager.lootItemLib.GetLootItemById(item.itemData.itemId);

        // Equipment passes its rolled enchant and lastSkillTime, the latter turned into a string
        // by concatenation; other items pass empty strings.
        if(item.itemData.itemType == EnumDefine.ENUM_ItemType.E_EquipWPN 
            ||  item.itemData.itemType == EnumDefine.ENUM_ItemType.E_EquipArmor){
            //is equip
            LootItem_Equipment equpLootItem = item.GetComponent<LootItem_Equipment>();
            CombatFieldUtils.ActiveLootItemForRole(role,itemData,equpLootItem.enchant,string.Empty + equpLootItem.lastSkillTime);
        }else{
            CombatFieldUtils.ActiveLootItemForRole(role,itemData,string.Empty,string.Empty);
        }


        // The picked-up loot is removed from every client.
        item.photonView.RPC("Dispose",PhotonTargets.All);
    }


    [PunRPC]
    public void OnSpawnLootEquipment(int lootId,Vector3 spawnPos,string enchant,float lastSkillTime){
        StaticData_LootItem itemData = StaticDataManager.lootItemLib.GetLootItemById(lootId);
        CombatFieldInfo.instance.AddLootEquipment(itemData,spawnPos,enchant,lastSkillTime);
    }


    [PunRPC]
    public void ShowBubbleTextForRole(int roleViewId,string text){
        PhotonView pv = PhotonView.Find(roleViewId);
        if(pv == null){
            return;
        }

        CombatRole role = pv.GetComponent<CombatRole>();
        UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(role,text,500,2f);
    }

    [PunRPC]
    public void SpawnChest(bool isBossChest,Vector2 spawnPos){
        string resPath = "AcitveObject/ActiveObject_Chest_01";
        if(isBossChest){
            resPath = "AcitveObject/ActiveObject_Chest_02";
        }
        if(!isBossChest){
            // With the main player at (0,0) and spawnPos (10,0), the chest lands between (2,0) and
            // (3,0); if both positions are equal, Normalize yields a zero vector and the chest
            // lands on the player.
            Vector2 dir = spawnPos - CombatFieldInfo.instance.mainPlayer.positionV2;
            dir.Normalize();
            spawnPos = CombatFieldInfo.instance.mainPlayer.positionV2 + dir * UnityEngine.Random.Range(2f,3f);
        }

        // The z coordinate is given the y value.
        GameObject newGO = PhotonNetwork.Instantiate(resPath,new Vector3(spawnPos.x,spawnPos.y,spawnPos.y),Quaternion.identity,0);
        ActiveObject_Chest chestCtrl = newGO.GetComponent<ActiveObject_Chest>();
        chestCtrl.photonView.RPC("InitSceneChestNetwork",PhotonTargets.All,isBossChest);

        if(!isBossChest){
            // doubleChest acts as a percent: Random.Range(0,100) returns 0 to 99, so a value of 25
            // gives a 25 in 100 chance of a second chest.
            if(Random.Range(0,100) < CombatFieldInfo.instance.mainPlayer.doubleChest){
                StartCoroutine(DelaySpawn2ndChest(spawnPos));
            }
        }
    }

    /// <summary>
    /// Spawns one more normal chest 0.3 seconds later, offset by up to one unit on each axis.
    /// </summary>
    IEnumerator DelaySpawn2ndChest(Vector2 spawnPos){
        yield return new WaitForSeconds(0.3f);

        spawnPos += new Vector2(Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f));
        GameObject newGO = PhotonNetwork.Instantiate("AcitveObject/ActiveObject_Chest_01",new Vector3(spawnPos.x,spawnPos.y,spawnPos.y),Quaternion.identity,0);
        ActiveObject_Chest chestCtrl = newGO.GetComponent<ActiveObject_Chest>();
        chestCtrl.photonView.RPC("InitSceneChestNetwork",PhotonTargets.All,false);
    }

    [PunRPC]
    public void SpawnSingleItem(bool isNeedBuy,bool isGoldPrice,int adjustLevel,string randomStr,Vector2 spawnPos,bool isAd){
        GameObject newGO = PhotonNetwork.Instantiate("AcitveObject/ActiveObject_SingleItem",new Vector3(spawnPos.x,spawnPos.y,spawnPos.y),Quaternion.identity,0);
        ActiveObject_SingleItem itemCtrl = newGO.GetComponent<ActiveObject_SingleItem>();
        
        // Sent in this order so each client has the item data before InitObject and the spawn
        // animation.
        itemCtrl.photonView.RPC("SetSingleItemData",PhotonTargets.All,isNeedBuy,isGoldPrice,adjustLevel,randomStr,isAd,0);
        itemCtrl.photonView.RPC("InitObject",PhotonTargets.All);
        itemCtrl.photonView.RPC("PlaySpawnAnimation",PhotonTargets.All);
    }


    [PunRPC]
    public void ShowBossUI(int bossId){
        StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(bossId);
        UIManager.instance.ShowUI_ShowBoss(roleData);
    }

    [PunRPC]
    public void OnNetwork_PlayAudio(string resPath){
        SoundCue.PlayPrefabAndDestroy(resPath);
    }

    [PunRPC]
    public void OnNetwork_PlayScaleTime(float value,float duration){
        // Scales game time through TimeManager, which restores it after duration seconds.
        TimeManager.SetTimeScale(value,duration);
    }

}
