/*
 * Runs game startup and level flow as a persistent singleton. Preloading parses tab-separated
 * Config.txt into Config, then chains coroutines that initialise data one entry per frame and fill
 * the object pool before the title screen. StartGame rebuilds the networked main player from saved
 * run data, and RestartGame builds a fresh run and level list; both end in LoadNewZone.
 * EnterNewZone loads the scene with time frozen, collects zones registered through
 * OnCombatFieldZoneLoaded, assigns exit types and may additively load a treasure scene linked both
 * ways to the main zone. OnAllPlayerLoadedLevel then places the player and resumes time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using SimpleJSON;

using UnityEngine.SceneManagement;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;

/// <summary>
/// hasTreasureList, foundTreasureList, levelList and levelLoadingPosList hold one entry per level
/// of the current run at matching indices, while levelTreasureList is a pool of treasure scene ids
/// that StartGame draws from without replacement.
/// </summary>
public class GameStarter : MonoBehaviour{

    /// <summary>
    /// Set by the first GameStarter to reach Start; later instances leave it pointing at that first
    /// one.
    /// </summary>
    public static GameStarter instance;
    /// <summary>
    /// When true, preloading triggers the title's start callback at once, RestartGame reloads the
    /// current levelName instead of the home scene, and every exit of a loaded zone leads to the
    /// next level.
    /// </summary>
    public static bool isStartInTestMode;

    /// <summary>
    /// Index into levelList of the next level to load; StartGame reads levelList[curlevelIdx] and
    /// then increments it, so while a level is played its entries sit at curlevelIdx - 1.
    /// </summary>
    public int curlevelIdx = 0;

    /// <summary>
    /// The first zone registered during the latest scene load; exit types and treasure links are
    /// set on it.
    /// </summary>
    private CombatField_Zones mainZone;

    /// <summary>
    /// Filled by OnCombatFieldZoneLoaded in call order during a load: index 0 is the main scene's
    /// zone and index 1 the additively loaded treasure zone.
    /// </summary>
    private List<CombatField_Zones> zoneList = new List<CombatField_Zones>();

    /// <summary>
    /// Static so it outlives any one instance; LoadNewZone overwrites it with each scene requested,
    /// and RestartGame reuses it in test mode.
    /// </summary>
    public static string levelName = "Scenes/MainHome";

    public List<bool> hasTreasureList = new List<bool>();
    public List<bool> foundTreasureList = new List<bool>();
    public List<int> levelList = new List<int>();
    public List<int> levelTreasureList = new List<int>();
    public List<Vector2> levelLoadingPosList = new List<Vector2>();

    public string currentLevelName;
    public string currentTreasureName;

    public delegate void Delegate_GameStarter_OnPlayerEnterAreaFinished();
    /// <summary>
    /// Raised from OnPlayerEnterZoneFinished after the main player has been placed in a zone.
    /// </summary>
    public event Delegate_GameStarter_OnPlayerEnterAreaFinished Event_OnPlayerEnterAreaFinished;

    void Awake()
    {
        //init language.
        StaticDataManager.InitLanguage();

        // The saved language only overrides the default when the file exists; Enum.Parse throws if
        // its text is not an ENUM_Lanaguage member name.
        if (File.Exists(Config.PersistentPath + "/language.txt"))
        {
            Config.USERLANGUAGE = (EnumDefine.ENUM_Lanaguage)Enum.Parse(typeof(EnumDefine.ENUM_Lanaguage), 
                File.ReadAllText(Config.PersistentPath + "/language.txt"));
        }

    }

    // Use this for initialization
    void Start ()
    {
        // The first instance keeps its object across scene loads and shows the hot-update UI; any
        // later GameStarter runs PreloadGameAsset itself, so the loading coroutines run on that
        // later instance.
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(gameObject);
            UIManager.instance.ShowUI_Hotupdate(isStartInTestMode);
        }
        else
        {
            PreloadGameAsset();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        TimeScaleUtils.Update();   
	}

    public void PreloadGameAsset()
    {
        if (TweenLiteUtils.instance == null)
        {
            Debug.Log("TweenLit Utils Init Finished!");
        }

        //init config data.
        if (!Config.isInited)
        {
            // Each line holds a key in the first tab-separated column and its value in the second;
            // keys not listed below fall to default and are ignored, as are blank lines, whose
            // first column is empty.
            string configStr = File.ReadAllText(Config.PersistentPath + "/StaticDataTXT/Config.txt");
            string[] everyLineData = configStr.Split(new char[]{'\n'});
            string[] configData = null;
            for (int i = 0; i < everyLineData.Length; ++i)
            {
                configData = everyLineData[i].Split(new char[] { '\t' });
                switch (configData[0])
                {
                    case "CANDONATE":   //don't delete/change.
                        Config.CANDONATE = Fun.GetBool(configData[1]);
                        break;
                    case "STARTCOIN":
                        Config.STARTCOIN = Fun.GetInt(configData[1]);
                        break;
                    case "BASE_MOVESPEED":
                        Config.PLAYER_MOVESPEED = Fun.GetFloat(configData[1]);
                        break;
                    case "BASE_MAXHPBOTTLE":
                        Config.BASE_MAXHPBOTTLE = Fun.GetInt(configData[1]);
                        break;
                    case "HPBOTTLE_HEALHP":
                        Config.HPBOTTLE_HEALHP = Fun.GetInt(configData[1]);
                        break;
                    case "SHOWTREASUREEXITCHANCE":
                        Config.SHOWTREASUREEXITCHANCE = Fun.GetInt(configData[1]);
                        break;
                    case "CHEST_LOOTID_NORMAL_01":
                        Config.CHEST_LOOTID_NORMAL_01 = Fun.GetInt(configData[1]);
                        break;
                    case "CHEST_LOOTID_NORMAL_02":
                        Config.CHEST_LOOTID_NORMAL_02 = Fun.GetInt(configData[1]);
                        break;
                    case "CHEST_LOOTID_NORMAL_03":
                        Config.CHEST_LOOTID_NORMAL_03 = Fun.GetInt(configData[1]);
                        break;
                    case "CHEST_LOOTID_BOSS":
                        Config.CHEST_LOOTID_BOSS = Fun.GetInt(configData[1]);
                        break;
                    case "EQUIPMENT_UPGRADELEVEL_CAP":
                        Config.EQUIPMENT_UPGRADELEVEL_CAP = Fun.GetInt(configData[1]);
                        break;
                    case "ROLE_ATTR_ADJUST_HP":
                        Config.ROLE_ATTR_ADJUST_HP = Fun.GetFloat(configData[1]);
                        break;
                    case "ROLE_ATTR_ADJUST_ATK":
                        Config.ROLE_ATTR_ADJUST_ATK = Fun.GetFloat(configData[1]);
                        break;
                    case "ROLE_ATTR_ADJUST_DEF":
                        Config.ROLE_ATTR_ADJUST_DEF = Fun.GetFloat(configData[1]);
                        break;
                    case "LOOT_ATTRPASSIVECOUNTRANGE":
                        Config.LOOT_ATTRPASSIVECOUNTRANGE = Fun.GetVec2(configData[1]); 
                        break;
                    case "EQUIPMENT_INITUNLOCK":
                        // List values are split by DataUtils.SplitStringToStringList and each
                        // element parsed as an int; equipList is reused by the later list cases.
                        string[] equipList = DataUtils.SplitStringToStringList(configData[1]);
                        Config.EQUIPMENT_INITUNLOCK = new int[equipList.Length];
                        for (int j = 0; j < equipList.Length; j++)
                        {
                            Config.EQUIPMENT_INITUNLOCK[j] = Fun.GetInt(equipList[j]);
                        }
                        break;
                    case "EQUIPMENTTYPE_INITUNLOCK":
                        equipList = DataUtils.SplitStringToStringList(configData[1]);
                        Config.EQUIPMENTTYPE_INITUNLOCK = new EnumDefine.ENUM_EquipType[equipList.Length];
                        for (int j = 0; j < equipList.Length; j++)
                        {
                            // Each element must match an ENUM_EquipType member name exactly, or
                            // Enum.Parse throws and the rest of the file is not read.
                            Config.EQUIPMENTTYPE_INITUNLOCK[j] = (EnumDefine.ENUM_EquipType)Enum.Parse(typeof(EnumDefine.ENUM_EquipType), equipList[j]);
                        }
                        break;
                    case "PASSIVE_INITUNLOCK":
                        equipList = DataUtils.SplitStringToStringList(configData[1]);
                        Config.PASSIVE_INITUNLOCK = new int[equipList.Length];
                        for (int j = 0; j < equipList.Length; j++)
                        {
                            Config.PASSIVE_INITUNLOCK[j] = Fun.GetInt(equipList[j]);
                        }
                        break;
                    case "EQUIPMENT_UNLOCKPRICE":
                        // Each brace group holds an equipment type and its price, split again into
                        // two parts; the price stays a string, and a type listed twice makes
                        // Dictionary.Add throw.
                        equipList = DataUtils.SplitStringToStringListBrace(configData[1]);
                        Config.EQUIPMENT_UNLOCKPRICE = new Dictionary<EnumDefine.ENUM_EquipType, string>();
                        for (int j = 0; j < equipList.Length; j++)
                        {
                            string[] UnlockData = DataUtils.SplitStringToStringList(equipList[j]);
                            EnumDefine.ENUM_EquipType equipType = (EnumDefine.ENUM_EquipType)Enum.Parse(typeof(EnumDefine.ENUM_EquipType), UnlockData[0]);
                            Config.EQUIPMENT_UNLOCKPRICE.Add(equipType, UnlockData[1]);
                        }
                        break;
                    case "INITWEAPONLIST":
                        equipList = DataUtils.SplitStringToStringList(configData[1]);
                        Config.INITWEAPONLIST = new int[equipList.Length];
                        for (int j = 0; j < equipList.Length; j++)
                        {
                            Config.INITWEAPONLIST[j] = Fun.GetInt(equipList[j]);
                        }
                        break;
                    case "INITARMORLIST":
                        equipList = DataUtils.SplitStringToStringList(configData[1]);
                        Config.INITARMORLIST = new int[equipList.Length];
                        for (int j = 0; j < equipList.Length; j++)
                        {
                            Config.INITARMORLIST[j] = Fun.GetInt(equipList[j]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // The data coroutine chains into the object pool coroutine, which ends at the title
        // screen.
        StartCoroutine(PreloadAsset_Data());
    }

    private IEnumerator PreloadAsset_Data()
    {
        UIManager.instance.ShowUI_Loading();

        //init static data.
        StaticDataManager.InitLanguage();

        DataManager.InitDataManager();
        SetSkin.InitSkinData();
        StaticDataManager.InitStaticData();
        // One game data entry is initialised per frame so the loading bar can redraw; with 4
        // entries the bar shows 0, 0.25, 0.5 and 0.75 labelled 1/4 to 4/4, and the pool stage then
        // starts again from 0.
        for (int i = 0; i < StaticDataManager.gameDataList.Count; ++i )
        {
            UIManager.instance.loadingPanel.UpdateProcess((i * 1.0f) / StaticDataManager.gameDataList.Count, "Loading data :  (" + (i + 1) + " / " + StaticDataManager.gameDataList.Count + ")", false);
            StaticDataManager.gameDataList[i].InitGameData();

            yield return null;
        }

        //Init RuntimeDataManager
        RuntimeDataManager.InitRuntimeData();

        // Set only after every game data entry and the runtime data have been initialised.
        DataManager.isInit = true;

        //add player kit.
        if (CombatFieldInfo.instance == null)
        {
            // The player kit is only spawned when no CombatFieldInfo exists yet; it is kept across
            // scene loads and given PlayerInput before the UI and combat field runtime data are
            // reset.
            GameObject playerKitObj = Resources.Load("PlayerKit") as GameObject;
            playerKitObj = GameObject.Instantiate(playerKitObj);
            DontDestroyOnLoad(playerKitObj);
            playerKitObj.AddComponent<PlayerInput>();

            UIManager.instance.InitUI();
            UIManager.instance.combatfieldPanel.ResetUI();
            RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();
        }
        //init static object pool
        StartCoroutine(PreloadAsset_ObjectPool());
    }

    private IEnumerator PreloadAsset_ObjectPool()
    {
        // Keys are copied into a list first, so the loop indexes a stable list across its
        // per-frame yields instead of holding a dictionary enumerator open.
        ObjectPool pool = ObjectPool.instance;
        List<string> resPathList = new List<string>();
        // Each key is a resource path and its value the count later passed to CreateResMultiple.
        foreach (KeyValuePair<string, int> kp in pool.staticRemainDic)
        {
            resPathList.Add(kp.Key);
        }
        for (int i = 0; i < resPathList.Count; ++i)
        {
            UIManager.instance.loadingPanel.UpdateProcess((i * 1.0f) / resPathList.Count, "Loading res :  (" + (i + 1) + " / " + resPathList.Count + ")", false);
            pool.CreateResMultiple(resPathList[i], pool.staticRemainDic[resPathList[i]], true);
            yield return null;
        }

        // In test mode the title's start callback fires right away, without waiting for input.
        UIManager.instance.ShowUI_Title();
        if (isStartInTestMode)
        {
            UIManager.instance.titlePanel.BTNCallback_OnStartGame();
        }
    }

    /// <summary>
    /// Restores a saved run into the main player and runtime data, then loads the next level; later
    /// steps read state the earlier ones set, so their order matters.
    /// </summary>
    public void StartGame(Runtime_PlayerCombatFieldData playerData)
    {
        UIManager.instance.combatfieldPanel.ResetUI();
        // The networked player is created once and reused on later calls; other clients receive
        // InitRoleNetwork with its ids and current stats.
        if (CombatFieldInfo.instance.mainPlayer == null)
        {
            GameObject playerObj = PhotonNetwork.Instantiate("Player", new Vector3(-100f, -100f, 0f), Quaternion.identity, 0);
            CombatFieldInfo.instance.mainPlayer = playerObj.GetComponent<CombatRole_Player>();
            CombatFieldInfo.instance.mainPlayer.transform.parent = CombatFieldInfo.instance.transform;
            CombatFieldInfo.instance.mainPlayer.InitRole(1001, 1000000, 1001, EnumDefine.ENUM_TeamType.E_Ally, 1);
            CombatFieldInfo.instance.mainPlayer.SetPlayerData(Config.PLAYER_MOVESPEED, "Player");

            //init network.
            CombatRole_Player playerRef = CombatFieldInfo.instance.mainPlayer;
            playerRef.actorId = PhotonNetwork.player.ID;   
            playerRef.photonView.RPC("InitRoleNetwork", PhotonTargets.Others,
                playerRef.roleName, PhotonNetwork.player.ID, playerRef.roleId, playerRef.aiId, playerRef.attrId, 1, playerRef.missionId,
                playerRef.roleAttr.curHP, playerRef.roleAttr.curHPCount, playerRef.roleAttr.curMP, playerRef.roleAttr.curRage);
        }

        int hairId = playerData.hairId;
        Color hairColor = new Color(playerData.hairColor.x, playerData.hairColor.y, playerData.hairColor.z);
        
        // The hair color takes red, green and blue from the saved vector's x, y and z.
        CombatFieldInfo.instance.mainPlayer.SetPlayerHair(hairId, hairColor);
        // The bottle count starts at 0 with the base maximum here and is set to the saved value
        // near the end.
        CombatFieldInfo.instance.mainPlayer.OnSetHPBottle(0);
        CombatFieldInfo.instance.mainPlayer.OnSetMaxHPBottle(Config.BASE_MAXHPBOTTLE);
        UIManager.instance.combatfieldPanel.AddPlayerInfo(CombatFieldInfo.instance.mainPlayer);
        // Removing before adding keeps this handler from being subscribed twice when StartGame
        // runs again on the same player; the direct call then syncs the bottle UI to the current
        // values.
        CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle -= UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
        CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle += UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
        UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged(CombatFieldInfo.instance.mainPlayer, 
            CombatFieldInfo.instance.mainPlayer.curHPBottle, CombatFieldInfo.instance.mainPlayer.maxHPBottle);

        //adjust by loot data.
        RuntimeDataManager.combatFieldData.themeList = playerData.themeList;
        RuntimeDataManager.combatFieldData.curScenePrefixIdx = playerData.curScenePrefixIdx;
        RuntimeDataManager.combatFieldData.curLevel = playerData.curLevel;
        RuntimeDataManager.combatFieldData.curAttrPassiveCount = playerData.curAttrPassiveCount;
        RuntimeDataManager.combatFieldData.mainPlayerGetSoul = playerData.mainPlayerGetSoul;

        RuntimeDataManager.combatFieldData.isRevived = playerData.isRevived;
        RuntimeDataManager.combatFieldData.followPetId = playerData.followPetId;

        // Saved lists hold loot ids; each list is cleared of the old run's items and refilled with
        // items resolved through lootItemLib.
        RuntimeDataManager.combatFieldData.okWeaponList.Clear();
        for (int i = 0; i < playerData.okWeaponList.Count; ++i)
        {
            RuntimeDataManager.combatFieldData.okWeaponList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okWeaponList[i]));
        }
        RuntimeDataManager.combatFieldData.okArmorList.Clear();
        for (int i = 0; i < playerData.okArmorList.Count; ++i)
        {
            RuntimeDataManager.combatFieldData.okArmorList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okArmorList[i]));
        }
        RuntimeDataManager.combatFieldData.okSkillList.Clear();
        for (int i = 0; i < playerData.okSkillList.Count; ++i)
        {
            RuntimeDataManager.combatFieldData.okSkillList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okSkillList[i]));
        }
        RuntimeDataManager.combatFieldData.okPassiveList.Clear();
        for (int i = 0; i < playerData.okPassiveList.Count; ++i)
        {
            RuntimeDataManager.combatFieldData.okPassiveList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okPassiveList[i]));
        }
        RuntimeData_CombatField.secretDic.Clear();
        for (int i = 0; i < playerData.secretList.Count; ++i)
        {
            // secretDic is static on RuntimeData_CombatField, so it is cleared and refilled here;
            // each saved pair's y is turned into a bool by Fun.GetBool.
            RuntimeData_CombatField.secretDic.Add(playerData.secretList[i].x, Fun.GetBool(playerData.secretList[i].y));
        }

        //unlock
        RuntimeDataManager.combatFieldData.unlockedEquipList.Clear();
        for (int i = 0; i < playerData.unlockedEquipList.Count; ++i)
        {
            RuntimeDataManager.combatFieldData.unlockedEquipList.Add(playerData.unlockedEquipList[i]);
        }
        RuntimeDataManager.combatFieldData.unlockedPassiveList.Clear();
        for (int i = 0; i < playerData.unlockedPassiveList.Count; ++i)
        {
            StaticData_RolePassiveItem passiveData = StaticDataManager.passiveLib.GetPassiveById(playerData.unlockedPassiveList[i]);
            // Only passives flagged isItemPassive stay unlocked; other saved ids are dropped.
            if (passiveData.isItemPassive == true)
            {
                RuntimeDataManager.combatFieldData.unlockedPassiveList.Add(playerData.unlockedPassiveList[i]);
            }
        }
        
        // A new list replaces the old kill/death data, and each saved entry is copied field by
        // field rather than shared.
        RuntimeDataManager.combatFieldData.kdData = new List<RuntimeData_WorldData_KDData>();
        for (int i = 0; i < playerData.kdData.Count; ++i)
        {
            RuntimeData_WorldData_KDData kdData = new RuntimeData_WorldData_KDData();
            kdData.roleId = playerData.kdData[i].roleId;
            kdData.killCount = playerData.kdData[i].killCount;
            kdData.bekilledCount = playerData.kdData[i].bekilledCount;
            RuntimeDataManager.combatFieldData.kdData.Add(kdData);
        }

        //adjust;
        CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, playerData.curWeaponId, playerData.curWeaponEnchant, -999f);
        // Weapon and armor are equipped through RPCs sent to all clients, this one included,
        // before talents and saved passives are applied.
        CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipArmorNetwork", PhotonTargets.All, playerData.curArmorId, playerData.curArmorEnchant, 0f);
        CombatFieldInfo.instance.mainPlayer.AdjustByTalentData(RuntimeDataManager.talentData);
        
        for (int i = 0; i < playerData.passiveIdList.Count; ++i )
        {
            CombatFieldInfo.instance.mainPlayer.passiveManager.AddPassiveById(playerData.passiveIdList[i].x, playerData.passiveIdList[i].y, false);
        }
        for (int i = 0; i < playerData.curLootedResourceList.Count; ++i)
        {
            CombatFieldInfo.instance.mainPlayer.inventory.AddItem(playerData.curLootedResourceList[i].x, playerData.curLootedResourceList[i].y);
        }

        //adjust last.
        CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustHP(playerData.curHP - CombatFieldInfo.instance.mainPlayer.roleAttr.curMaxHP, true);
        // HP and MP move by the gap between the saved value and the maximum read now, after
        // equipment, talents and passives; with maxMP 50 and saved 20 the change is -30, which
        // lands on 20 when MP is at its maximum.
        CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustMP(playerData.curMP - CombatFieldInfo.instance.mainPlayer.roleAttr.maxMP);
        CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurShield(playerData.curShield);
        CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurRage(playerData.curRage);
        CombatFieldInfo.instance.mainPlayer.SetKey(playerData.curKey);
        CombatFieldInfo.instance.mainPlayer.SetGold(playerData.curGold);
        CombatFieldInfo.instance.mainPlayer.SetSoul(playerData.curSoul);
        CombatFieldInfo.instance.mainPlayer.OnSetHPBottle(playerData.curHPBottleValue);

        // curlevelIdx resumes at the position in levelList saved with the run.
        curlevelIdx = playerData.levelIdx;
        // These lists are taken from playerData by reference, so the RemoveAt below also shrinks
        // playerData.levelTreasureList.
        levelList = playerData.levelList;
        levelTreasureList = playerData.levelTreasureList;
        hasTreasureList = playerData.hasTreasureList;
        foundTreasureList = playerData.foundTreasureList;
        levelLoadingPosList = playerData.levelLoadingPosList;

        CombatFieldInfo.instance.mainPlayer.roleStateMachine.ChangeState(CombatFieldInfo.instance.mainPlayer.roleStateMachine.idleState);
        CombatFieldInfo.instance.mainPlayer.roleStatus.RestoreAllStatus();

        // For a revived run, the first Revive passive found is marked used and its reviveHPPer
        // becomes the debuff; when none is found the debuff value is 0.
        if (playerData.isRevived)
        {
            int reduceHPPerValue = 0;

            for (int i = 0; i < CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList.Count; ++i)
            {
                if (CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList[i] is RolePassiveItem_Revive)
                {
                    (CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList[i] as RolePassiveItem_Revive).SetIsUsed();
                    reduceHPPerValue = (CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList[i] as RolePassiveItem_Revive).reviveHPPer;
                    break;
                }
            }

            CombatFieldInfo.instance.mainPlayer.OnSetReviveDebuff(reduceHPPerValue);
        }

        // A followPetId of 0 or below means no pet is spawned.
        if (playerData.followPetId > 0)
        {
            CombatFieldUtils.SpawnFollowPetForRole(playerData.followPetId, CombatFieldInfo.instance.mainPlayer);
        }

        // The level at curlevelIdx is loaded and the index advanced, so entries for this level
        // live at curlevelIdx - 1 from here on.
        StaticData_SceneItem curSceneData = StaticDataManager.sceneLib.GetSceneDataById(instance.levelList[instance.curlevelIdx]);
        ++instance.curlevelIdx;

        string treasurePath = string.Empty;
        // Treasure scenes are only drawn for scenes with more than one exit. Random.Range(0,
        // Count) yields 0 to Count - 1, so 3 ids give a roll of 0, 1 or 2; with an empty pool it
        // returns 0, the check fails and treasurePath stays empty.
        if(curSceneData.exitCount > 1)
        {
            int roll = UnityEngine.Random.Range(0, instance.levelTreasureList.Count);
            if(roll < instance.levelTreasureList.Count)
            {
                treasurePath = StaticDataManager.sceneLib.GetSceneDataById(instance.levelTreasureList[roll]).scenePath;
                // The drawn treasure scene is removed so it cannot be drawn again in this run.
                instance.levelTreasureList.RemoveAt(roll);
            }
        }

        LoadNewZone(curSceneData.scenePath, treasurePath);
    }

    /// <summary>
    /// Builds a fresh run with random looks and starting gear, optionally deleting the saved run
    /// file, then loads the home scene, or the current levelName in test mode.
    /// </summary>
    public void RestartGame(bool isDeleteFile = true)
    {
        UIManager.instance.combatfieldPanel.ResetUI();

        CameraManager.instance.target = null;
        CameraManager.instance.transform.position = new Vector3(8.1f, 5.5f, -10.0f);

        if (CombatFieldInfo.instance.mainPlayer == null)
        {
            GameObject playerObj = PhotonNetwork.Instantiate("Player", new Vector3(-100f, -100f, 0f), Quaternion.identity, 0);
            CombatFieldInfo.instance.mainPlayer = playerObj.GetComponent<CombatRole_Player>();
            CombatFieldInfo.instance.mainPlayer.transform.parent = CombatFieldInfo.instance.transform;
            CombatFieldInfo.instance.mainPlayer.InitRole(1001, 1000000, 1001, EnumDefine.ENUM_TeamType.E_Ally, 1);
            CombatFieldInfo.instance.mainPlayer.SetPlayerData(Config.PLAYER_MOVESPEED, "Player");

            //init network.
            CombatRole_Player playerRef = CombatFieldInfo.instance.mainPlayer;
            playerRef.actorId = PhotonNetwork.player.ID;
            // Unlike StartGame, the role name is set from the Photon user id before
            // InitRoleNetwork is sent.
            playerRef.roleName = "RoleName : " + PhotonNetwork.player.UserId;
            playerRef.photonView.RPC("InitRoleNetwork", PhotonTargets.Others,
                playerRef.roleName, PhotonNetwork.player.ID, playerRef.roleId, playerRef.aiId, playerRef.attrId, 1, playerRef.missionId,
                playerRef.roleAttr.curHP, playerRef.roleAttr.curHPCount, playerRef.roleAttr.curMP, playerRef.roleAttr.curRage);
        }

        int hairId = 101001;
        // Range(0, 2) returns 0 or 1, so hairId ends as 101001 or 101002; each color channel below
        // is 0 to 255 divided by 255.
        hairId += UnityEngine.Random.Range(0, 2);

        //reset hair color.
        Color hairColor = new Color(UnityEngine.Random.Range(0, 256) / 255.0f, UnityEngine.Random.Range(0, 256) / 255.0f, UnityEngine.Random.Range(0, 256) / 255.0f);

        CombatFieldInfo.instance.mainPlayer.SetPlayerHair(hairId, hairColor);
        CombatFieldInfo.instance.mainPlayer.transform.position = new Vector3(-100f, -100f, 0f);

        //add uis
        CombatFieldInfo.instance.mainPlayer.OnSetHPBottle(0);
        CombatFieldInfo.instance.mainPlayer.OnSetMaxHPBottle(Config.BASE_MAXHPBOTTLE);
        UIManager.instance.combatfieldPanel.AddPlayerInfo(CombatFieldInfo.instance.mainPlayer);
        CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle -= UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
        CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle += UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
        UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged(CombatFieldInfo.instance.mainPlayer,
            CombatFieldInfo.instance.mainPlayer.curHPBottle, CombatFieldInfo.instance.mainPlayer.maxHPBottle);

        // With isDeleteFile false the save file is kept and only the in-memory run is reset.
        if (isDeleteFile)
        {
            if (File.Exists(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt"))
            {
                File.Delete(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt");
            }
        }
        //destroy pets
        for (int i = 0; i < CombatFieldInfo.instance.mainPlayer.petList.Count; ++i)
        {
            // Null slots are skipped; each live pet has its AI disposed through whichever manager
            // type it has before its object is destroyed, and the list is cleared afterwards.
            if (CombatFieldInfo.instance.mainPlayer.petList[i] != null)
            {
                if (CombatFieldInfo.instance.mainPlayer.petList[i].aiManager is RoleAIManager_Pet)
                {
                    (CombatFieldInfo.instance.mainPlayer.petList[i].aiManager as RoleAIManager_Pet).DiposePetAI();
                }
                if (CombatFieldInfo.instance.mainPlayer.petList[i].aiManager is RoleAIManager_FollowRole)
                {
                    (CombatFieldInfo.instance.mainPlayer.petList[i].aiManager as RoleAIManager_FollowRole).DiposePetAI();
                }
                GameObject.Destroy(CombatFieldInfo.instance.mainPlayer.petList[i].gameObject);
            }
        }
        CombatFieldInfo.instance.mainPlayer.petList.Clear();

        //reset status
        CombatFieldInfo.instance.mainPlayer.inventory.ResetInventory();
        CombatFieldInfo.instance.mainPlayer.buffManager.RemoveAllBuff();
        CombatFieldInfo.instance.mainPlayer.passiveManager.RemoveAllPassive();
        CombatFieldInfo.instance.mainPlayer.roleStatus.RestoreAllStatus();

        
        //reset runtime data
        RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();
        // ResetLevelList reads themeList and curScenePrefixIdx, so it has to run after the runtime
        // data reset.
        instance.ResetLevelList();

        //reset hp / mp/ etc.
        CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustHP(CombatFieldInfo.instance.mainPlayer.roleAttr.curMaxHP, true);
        CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustMP(CombatFieldInfo.instance.mainPlayer.roleAttr.maxMP);
        CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustHPCount(CombatFieldInfo.instance.mainPlayer.roleAttr.maxHPCount);

        // The starting weapon and armor are picked uniformly from the Config lists, each with a
        // random enchant; Range excludes Length, so each index is valid for a non-empty list.
        int initWpnId = Config.INITWEAPONLIST[UnityEngine.Random.Range(0, Config.INITWEAPONLIST.Length)];
        string wpnEnchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
        CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, initWpnId, wpnEnchant, -999f);
        int initArmorId = Config.INITARMORLIST[UnityEngine.Random.Range(0, Config.INITARMORLIST.Length)];
        wpnEnchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
        CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipArmorNetwork", PhotonTargets.All, initArmorId, wpnEnchant, 0f);
        CombatFieldInfo.instance.mainPlayer.AdjustByTalentData(RuntimeDataManager.talentData);


        CombatFieldInfo.instance.mainPlayer.followPetId = 0;

        CombatFieldInfo.instance.mainPlayer.SetKey(0);
        // Gold starts at Config.STARTCOIN plus the player's own startCoin, so 100 and 20 give 120,
        // while soul carries over from the world data.
        CombatFieldInfo.instance.mainPlayer.SetGold(Config.STARTCOIN + CombatFieldInfo.instance.mainPlayer.startCoin);
        CombatFieldInfo.instance.mainPlayer.SetSoul(RuntimeDataManager.worldData.curMainPlayerSoul);
        CombatFieldInfo.instance.mainPlayer.OnSetHPBottle(0);

        //resetstate
        CombatFieldInfo.instance.mainPlayer.roleStateMachine.ChangeState(CombatFieldInfo.instance.mainPlayer.roleStateMachine.idleState);

        // curLevel is raised after the reset; in test mode levelName keeps whatever scene it last
        // held.
        RuntimeDataManager.combatFieldData.curLevel++;
        if (!GameStarter.isStartInTestMode)
        {
            GameStarter.levelName = "Scenes/MainHome";
        }
        instance.LoadNewZone(GameStarter.levelName, null);
    }

    /// <summary>
    /// Rebuilds the per-run level sequence for the theme at curScenePrefixIdx, resets curlevelIdx
    /// to 0 and advances the theme index for the next call.
    /// </summary>
    public void ResetLevelList()
    {
        hasTreasureList.Clear();
        foundTreasureList.Clear();
        levelList.Clear();
        levelTreasureList.Clear();
        levelLoadingPosList.Clear();

        EnumDefine.ENUM_SceneThemeType curTheme = RuntimeDataManager.combatFieldData.themeList[RuntimeDataManager.combatFieldData.curScenePrefixIdx];
        Debug.Log(curTheme);
        // The last argument is true for every theme index after the first.
        StaticDataManager.sceneLib.GetRandomSceneList(ref levelList, ref levelTreasureList, curTheme, (RuntimeDataManager.combatFieldData.curScenePrefixIdx > 0));
        curlevelIdx = 0;

        //generate loading position list.
        bool isX = Fun.GetBool(UnityEngine.Random.Range(0, 2));
        // Loading positions alternate between two areas from a random start: with isX true x is
        // -159 to -37 and y -36 to 85, otherwise the ranges swap, since integer Range excludes its
        // max. Three levels starting true get areas A, B, A.
        for (int i = 0; i < levelList.Count; ++i)
        {
            // One false entry per level keeps both treasure lists aligned with levelList.
            hasTreasureList.Add(false);
            foundTreasureList.Add(false);
            float xPos = UnityEngine.Random.Range(-159, -36);
            float yPos = UnityEngine.Random.Range(-36, 86);
            if (!isX)
            {
                xPos = UnityEngine.Random.Range(-36, 86);
                yPos = UnityEngine.Random.Range(-159, -36);
            }
            this.levelLoadingPosList.Add(new Vector2(xPos, yPos));
            isX = !isX;
        }

        // Advancing the index makes the next reset draw from the next theme in themeList.
        RuntimeDataManager.combatFieldData.curScenePrefixIdx += 1;
    }

    /// <summary>
    /// The static levelName is updated before the coroutine starts, so it always names the last
    /// requested scene.
    /// </summary>
    public void LoadNewZone(string sceneName, string treasureName)
    {
        levelName = sceneName;
        StartCoroutine(EnterNewZone(levelName, treasureName));
    }


    public void OnFoundTreasure()
    {
        // Marks the level being played, which sits one before curlevelIdx once StartGame has
        // advanced it.
        foundTreasureList[curlevelIdx - 1] = true;
    }
    /// <summary>
    /// The parameter levelName hides the static field inside this coroutine; both names are also
    /// kept in currentLevelName and currentTreasureName.
    /// </summary>
    public IEnumerator EnterNewZone(string levelName, string treasureName)
    {
        Debug.Log("[Enter New Zone] Level : " + levelName + " :: " + treasureName);

        currentLevelName = levelName;
        currentTreasureName = treasureName;

        UIManager.instance.ShowUI_Loading();

        // Time stays frozen until OnAllPlayerLoadedLevel sets the scale back to 1.
        TimeManager.SetTimeScale(0);

        // Projectiles left over from the previous scene are disposed before the load starts.
        BaseProjectile[] allProjectiles = GameObject.FindObjectsOfType<BaseProjectile>();
        for(int i = 0; i < allProjectiles.Length; ++i)
        {
            allProjectiles[i].Dispose();
        }

        if (levelName == "Scenes/MainHome")
        {
            UIManager.instance.loadingPanel.ShowMainHomeIcon();
        }

        // Added on each entry and removed in OnAllPlayerLoadedLevel, so each load cycle holds one
        // handler that is later removed.
        UIManager.instance.loadingPanel.Event_OnLoadingFinished += OnLoadLevelFinished;
        AsyncOperation loadProcess = SceneManager.LoadSceneAsync(levelName);   
        // Cleared after the load starts but before the first yield; zones of the new scene then
        // register through OnCombatFieldZoneLoaded, making zoneList[0] the main zone.
        zoneList.Clear();
        while (!loadProcess.isDone)
        {
            // Unity reports progress up to 0.9 before activation, so dividing by 0.9 spans 0 to 1
            // and halving keeps the main scene in the first half of the bar; progress 0.45 shows
            // 0.25.
            UIManager.instance.loadingPanel.UpdateProcess((loadProcess.progress / .9f) * 0.5f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
            yield return null;
        }
        // If no zone registered, only a log is written and no exits are set.
        if (zoneList.Count > 0)
        {
            // Range(0, 100) gives 0 to 99, so a chance of 30 plus an extra 10 passes on 0 to 39,
            // 40 in 100.
            CombatFieldInfo.instance.isShowTreasure = UnityEngine.Random.Range(0, 100) < (Config.SHOWTREASUREEXITCHANCE + CombatFieldInfo.instance.mainPlayer.showTreasureExitExtraChance);
            //test
            CombatFieldInfo.instance.isShowTreasure = true;

            mainZone = zoneList[0];
            if (isStartInTestMode)
            {
                // In test mode every exit leads to the next level and shows its direction hint.
                for (int i = 0; i < mainZone.zoneData.leaveZoneList.Count; ++i)
                {
                    mainZone.zoneData.leaveZoneList[i].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;
                    if (mainZone.zoneData.leaveZoneList[i].treasureExitHint != null)
                    {
                        mainZone.zoneData.leaveZoneList[i].treasureExitHint.GetComponent<CombatField_LeaveHintItem>().ShowDirectionIcon(mainZone.zoneData.leaveZoneList[i].leaveDir);
                    }
                }
                UIManager.instance.loadingPanel.UpdateProcess(1f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
            }
            else
            {
                // A single exit leads to the next level and the bar is finished here.
                if (mainZone.zoneData.leaveZoneList.Count == 1)
                {
                    mainZone.zoneData.leaveZoneList[0].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;
                    if (mainZone.zoneData.leaveZoneList[0].treasureExitHint != null)
                    {
                        mainZone.zoneData.leaveZoneList[0].treasureExitHint.GetComponent<CombatField_LeaveHintItem>()
                            .ShowDirectionIcon(mainZone.zoneData.leaveZoneList[0].leaveDir);
                    }
                    UIManager.instance.loadingPanel.UpdateProcess(1f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
                }
                else
                {
                    // Otherwise only exits 0 and 1 are assigned: a coin flip picks the next-level
                    // exit, 1 - roll gives the other, which becomes the treasure exit, and the
                    // current level is marked as having treasure.
                    int roll = UnityEngine.Random.Range(0, 2);
                    mainZone.zoneData.leaveZoneList[roll].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;

                    roll = 1 - roll;
                    mainZone.zoneData.leaveZoneList[roll].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone;
                    hasTreasureList[curlevelIdx - 1] = true;

                    if (!string.IsNullOrEmpty(treasureName))
                    {
                        // The treasure scene loads additively and fills the second half of the
                        // bar.
                        StartCoroutine(LoadTreasureLevel(mainZone.zoneData.leaveZoneList[roll], treasureName));
                    }
                    else
                    {
                        // Without a treasure scene the second exit is turned back into a
                        // next-level exit, so both exits lead on.
                        mainZone.zoneData.leaveZoneList[roll].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;
                        if (mainZone.zoneData.leaveZoneList[roll].treasureExitHint != null)
                        {
                            mainZone.zoneData.leaveZoneList[roll].treasureExitHint.GetComponent<CombatField_LeaveHintItem>()
                                .ShowDirectionIcon(mainZone.zoneData.leaveZoneList[roll].leaveDir);
                        }
                        UIManager.instance.loadingPanel.UpdateProcess(1f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
                    }
                }
            }
        }
        else
        {
            Debug.Log("Cant enter zone, because zonelist is empty");
        }
    }

    private IEnumerator LoadTreasureLevel(CombatField_ZoneItem_Leave leaveZone, string treasureName)
    {
        // The additive load keeps the main scene, and the treasure scene's zone registers second,
        // as zoneList[1].
        AsyncOperation loadProcess = Application.LoadLevelAdditiveAsync(treasureName);
        while (!loadProcess.isDone)
        {
            // Fills the second half of the bar; progress 0.9 gives 0.5 + 0.5 = 1.
            UIManager.instance.loadingPanel.UpdateProcess(0.5f + (loadProcess.progress / .9f) * 0.5f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingTreasureScene"), true);

            yield return null;
        }
        // The main zone's treasure exit leads into the treasure zone at the entrance given by that
        // zone's first exit's selfEntranceIdx.
        leaveZone.nextZone = zoneList[1];
        leaveZone.entranceIdx = zoneList[1].zoneData.leaveZoneList[0].selfEntranceIdx;
        for (int i = 0; i < mainZone.zoneData.leaveZoneList.Count; ++i)
        {
            // The next-zone exit shows the treasure icon only when isShowTreasure is set;
            // otherwise it, like every other exit with a hint, shows its direction.
            if (mainZone.zoneData.leaveZoneList[i].leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone && CombatFieldInfo.instance.isShowTreasure)
            {
                if (mainZone.zoneData.leaveZoneList[i].treasureExitHint != null)
                {
                    mainZone.zoneData.leaveZoneList[i].treasureExitHint.GetComponent<CombatField_LeaveHintItem>().ShowTreasureIcon();
                }
            }
            else
            {
                if (mainZone.zoneData.leaveZoneList[i].treasureExitHint != null)
                {
                    mainZone.zoneData.leaveZoneList[i].treasureExitHint.GetComponent<CombatField_LeaveHintItem>()
                        .ShowDirectionIcon(mainZone.zoneData.leaveZoneList[i].leaveDir);
                }
            }
        }
        // The treasure zone's first exit leads back to the main zone at the treasure exit's own
        // entrance, linking the two zones both ways.
        zoneList[1].zoneData.leaveZoneList[0].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone;
        zoneList[1].zoneData.leaveZoneList[0].nextZone = mainZone;
        zoneList[1].zoneData.leaveZoneList[0].entranceIdx = leaveZone.selfEntranceIdx;
    }

    /// <summary>
    /// Tells the master client by RPC which scene this client has loaded.
    /// </summary>
    private void OnLoadLevelFinished()
    {
        MultiPlay_Logic.instance.photonView.RPC("Master_OnLoadedMap", PhotonTargets.MasterClient, Application.loadedLevelName);
    }

    /// <summary>
    /// net work solution.
    /// </summary>
    public void OnAllPlayerLoadedLevel()
    {
        // Undoes the subscription added in EnterNewZone; without this each load would stack
        // another handler.
        UIManager.instance.loadingPanel.Event_OnLoadingFinished -= OnLoadLevelFinished;
        RuntimeDataManager.combatFieldData.ResetSpawnedEquipmentList();

        CombatFieldInfo.instance.isActive = false;
        CombatFieldInfo.instance.isVictory = false;

        // Places the main player in the main zone at entrance 0, passing OnPlayerEnterZoneFinished
        // as the callback.
        CombatFieldInfo.instance.SetCurZone(mainZone, 0, true, OnPlayerEnterZoneFinished);
        // Resumes the time frozen by EnterNewZone.
        TimeManager.SetTimeScale(1);
    }

    public void OnPlayerEnterZoneFinished()
    {
        // Listeners are notified before the main player's own new-zone handling runs.
        if (Event_OnPlayerEnterAreaFinished != null)
        {
            Event_OnPlayerEnterAreaFinished();
        }

        CombatFieldInfo.instance.mainPlayer.OnMainPlayerEnterNewZone();
    }

    /// <summary>
    /// Appends in call order, which EnterNewZone and LoadTreasureLevel rely on for indices 0 and 1.
    /// </summary>
    public void OnCombatFieldZoneLoaded(CombatField_Zones zone)
    {
        zoneList.Add(zone);
    }

    /// <summary>
    /// A path ending in '/' names a directory entry; the last character is indexed directly, so
    /// callers pass non-empty paths.
    /// </summary>
    private static bool IsDirectory(string path)
    {
        if (path[path.Length - 1] == '/')
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both paths are resolved to absolute form with '/' and the base gets a trailing '/', so
    /// dirPath "/data" accepts "/data/a.txt" but rejects "/data2/a.txt" and "/data/../a.txt", which
    /// resolves to "/a.txt"; the ordinal check is case-sensitive.
    /// </summary>
    private static bool IsInsideDirectory(string path, string dirPath)
    {
        string baseFullPath = Path.GetFullPath(dirPath + "/").Replace("\\", "/");
        if (!baseFullPath.EndsWith("/"))
        {
            baseFullPath += "/";
        }
        string targetFullPath = Path.GetFullPath(path).Replace("\\", "/");
        return targetFullPath.StartsWith(baseFullPath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Writes the stream's current entry under dirPath; entries with empty names or paths resolving
    /// outside dirPath are skipped.
    /// </summary>
    private static void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath)
    {
        if (!string.IsNullOrEmpty(zip.Name))
        {
            string targetFileUrl = dirPath;
            targetFileUrl = targetFileUrl + "/" + zip.Name;
            // Backslashes become '/' so the directory test and the parent-path cut below see one
            // separator.
            targetFileUrl = targetFileUrl.Replace("\\", "/");

            if (!IsInsideDirectory(targetFileUrl, dirPath))
            {
                return;
            }

            if (IsDirectory(targetFileUrl))
            {
                if (!Directory.Exists(targetFileUrl))
                {
                    Directory.CreateDirectory(targetFileUrl);
                }
            }
            else
            {
                FileStream fw = null;
                // An existing file is replaced, and its parent folder is created first because the
                // entry's directory may not have been extracted yet.
                if (File.Exists(targetFileUrl))
                {
                    File.Delete(targetFileUrl);
                }
                string targetFilePath = targetFileUrl.Remove(targetFileUrl.LastIndexOf('/'));
                if (!Directory.Exists(targetFilePath))
                {
                    Directory.CreateDirectory(targetFilePath);
                }
                fw = File.Create(targetFileUrl);

                int size = 2048;
                byte[] data = new byte[2048];
                // Copies in 2048-byte chunks until Read returns 0 at the end of the current entry.
                while (true)
                {
                    size = zipInStream.Read(data, 0, data.Length);
                    if (size > 0)
                    {
                        fw.Write(data, 0, size);
                    }
                    else
                    {
                        break;
                    }
                }
                fw.Close();
            }
        }
    }
}
