/*
 * Holds the current combat zone and passes role, active object, blocker, loot and nearest-role
 * calls to it. SetCurZone switches zones: a zone already initialised is simply reactivated and
 * entered. A new zone is initialised and, on the master client, filled over several frames by two
 * chained coroutines: active objects and start managers, then enemies, spawners, pool preload
 * counts and traps, and finally zone activation and player entry. Roles added before any zone
 * exists wait in waitingRoleList until the end of that loading.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombatFieldInfo : MonoBehaviour {

    public static CombatFieldInfo instance;

    public CombatRole_Player mainPlayer;

    public CombatField_Zones curZone;

    public bool isShowTreasure;


    /// <summary>
    /// Cleared by ResetInfo on every zone switch.
    /// </summary>
    public bool isActive;       // 标记是否正在游戏中
    public bool isVictory;

    

    void Awake()
    {
        instance = this;
    }

    public void ResetInfo()
    {
        isActive = false;
    }

    

    #region Zone

    public void SetCurZone(CombatField_Zones zone,int entranceIdx,bool isMainZone,Action onEnterFinished = null)
    {
        if (curZone != null)
            curZone.SetActive(false);
        curZone = zone;
        ResetInfo();

        // On a client that is not master, only InitZone runs in this branch; this method neither
        // activates the zone there nor sets isInited.
        if (!curZone.isInited)
        {
            curZone.InitZone();
            //---------初始化的时候构建角色------------------
            if (PhotonNetwork.isMasterClient)
                StartCoroutine(SetCurZone_PreActive(isMainZone, entranceIdx,onEnterFinished));
        }
        else
        {
            curZone.SetActive(true);
            curZone.PlayBGM();
            curZone.PlayerEnterZone(entranceIdx, onEnterFinished);
        }
    }

    IEnumerator SetCurZone_PreActive(bool isMainZone, int entranceIdx,Action onEnterFinished = null)
    {
        // Preload counts start again from empty before this zone's roles add their own at the end
        // of SetCurZone_Enemy.
        ObjectPool.instance.ResetRemainDic();

        //预创建AO
        for (int i = 0; i < curZone.preActiveObjList.Count; i++)
        {
            UIManager.instance.loadingPanel.UpdateString("Loading ActiveObject :  (" + (i+1) + " / " + curZone.preActiveObjList.Count + ")");
            Vector3 pos = curZone.preActiveObjList[i].transform.position;
            // Depth comes from y, so objects lower on the field get a smaller z.
            pos.z = pos.y;
            GameObject go = PhotonNetwork.Instantiate(curZone.preActiveObjList[i].resPath, pos, Quaternion.identity, 0);
            ActiveObject_Base activeOjbect = go.GetComponent<ActiveObject_Base>();
            curZone.preActiveObjList[i].SetSpawnedActiveObject(activeOjbect);
            // Sent to all clients, so each copy of the network-instantiated object runs
            // InitObject.
            activeOjbect.photonView.RPC("InitObject", PhotonTargets.All);
            // Each step yields a frame, so the loading panel can show progress such as "(3 / 10)".
            yield return null;
        }
        //激活开始时管理器
        for (int i = 0; i < curZone.startActiveList.Count; i++)
        {
            UIManager.instance.loadingPanel.UpdateString("Loading ActiveObject :  (" + (i+1) + " / " + curZone.startActiveList.Count + ")");
            curZone.startActiveList[i].Init_StartManager();
            yield return null;
        }

        //预创建敌人
        StartCoroutine(SetCurZone_Enemy(isMainZone,entranceIdx, onEnterFinished));
    }


    IEnumerator SetCurZone_Enemy(bool isMainZone, int entranceIdx, Action onEnterFinished = null)
    {
        // Maps role id to the number spawned; only its keys are read when adding preloads.
        Dictionary<int, int> roleSpawnedDic = new Dictionary<int, int>();//自动预加载buff

        #region 预创建角色
        //预创建角色
        for (int i = 0; i < curZone.enemyList.Count; i++)
        {
            UIManager.instance.loadingPanel.UpdateString("Loading Enemy :  (" + (i + 1) + " / " + curZone.enemyList.Count + ")");

            int roleId = curZone.enemyList[i].roleId;

            int aiId = curZone.enemyList[i].roleAiId;
            int attrId = curZone.enemyList[i].roleAttrId;
            int missionid = curZone.enemyList[i].roleMissionId;
            Vector2[] lootList = curZone.enemyList[i].roleLootList;

            CombatRole newRole = CombatFieldUtils.CreateCombatRole(roleId, aiId, attrId, missionid, curZone.enemyList[i].transform.position, curZone.enemyList[i].teamType,lootList);
            // A null from CreateCombatRole skips setup and counting, but the loop still yields.
            if (newRole != null)
            {
                newRole.aiManager.isAIWorking = curZone.enemyList[i].isAiWorking;
                newRole.roleMovement.UpdateFacing(curZone.enemyList[i].isFacingRight ? new Vector2(1, 0) : new Vector2(-1, 0), false);
                newRole.transform.parent = curZone.transform;
                AddRole(newRole);
                if (curZone.enemyList[i].isShowBossHP)
                {
                    UIManager.instance.combatfieldPanel.SubmitBossInfo(newRole);
                }

                if (roleSpawnedDic.ContainsKey(roleId))
                {
                    roleSpawnedDic[roleId] = roleSpawnedDic[roleId] + 1;
                }
                else
                {
                    roleSpawnedDic.Add(roleId, 1);
                }
            }
            yield return null;
        }

        for (int i = 0; i < curZone.spawnerList.Count; i++)
        {
            SceneEdit_Spawner spawner = curZone.spawnerList[i];
            // Unity's int Random.Range excludes its max, hence the + 1: countMin 2 and countMax 4
            // give 2, 3 or 4 roles.
            int spawnCount = UnityEngine.Random.Range(spawner.countMin, spawner.countMax + 1);
            for (int j = 0; j < spawnCount; j++)
            {
                UIManager.instance.loadingPanel.UpdateString("Loading Spawner :  (" + (j + 1) + " / " + spawnCount + ")");

                SceneEdit_Role randRoleInfo = spawner.GetSpawnRole();
                // Spawn points are offset from the spawner by a random amount inside spawnRange on
                // each axis.
                float randx = spawner.transform.position.x + UnityEngine.Random.Range(spawner.spawnRange.xMin, spawner.spawnRange.xMax);
                float randy = spawner.transform.position.y + UnityEngine.Random.Range(spawner.spawnRange.yMin, spawner.spawnRange.yMax);
                CombatRole newRole = CombatFieldUtils.CreateCombatRole(randRoleInfo.roleId, randRoleInfo.roleAiId, randRoleInfo.roleAttrId, randRoleInfo.roleMissionId, new Vector2(randx, randy), randRoleInfo.teamType, randRoleInfo.roleLootList);
                if (newRole != null)
                {
                    newRole.aiManager.isAIWorking = randRoleInfo.isAiWorking;
                    newRole.roleMovement.UpdateFacing(randRoleInfo.isFacingRight ? new Vector2(1, 0) : new Vector2(-1, 0), false);
                    newRole.transform.parent = curZone.transform;
                    AddRole(newRole);
                    if (roleSpawnedDic.ContainsKey(randRoleInfo.roleId))
                    {
                        roleSpawnedDic[randRoleInfo.roleId] = roleSpawnedDic[randRoleInfo.roleId] + 1;
                    }
                    else
                    {
                        roleSpawnedDic.Add(randRoleInfo.roleId, 1);
                    }
                }
                yield return null;
            } 
            yield return null;
        }
        //add预加载buff
        foreach (KeyValuePair<int, int> spawnRole in roleSpawnedDic)
        {
            StaticData_RoleItem rData = StaticDataManager.roleLib.GetRoleItemById(spawnRole.Key);
            for (int i = 0; i < rData.preloadList.Length; i++)
            {
                // Each entry is split on ':'; the first part is the pool key and the second is
                // parsed as the count.
                string[] data = rData.preloadList[i].Split(':');
                ObjectPool.instance.AddRemain(data[0], Fun.GetInt(data[1]));
            }
        }
        #endregion

        #region 预创建陷阱
        //预创建陷阱
        for (int i = 0; i < curZone.preTrapList.Count; i++)
        {
            Vector3 pos = curZone.preTrapList[i].transform.position;
            pos.z = pos.y;
            GameObject go = PhotonNetwork.Instantiate(curZone.preTrapList[i].resPath, pos, Quaternion.identity, 0);
            TrapEmitter emitter = go.GetComponent<TrapEmitter>();
            curZone.preTrapList[i].SetSpawnedTrap(emitter);
            emitter.ActiveTrap();
            curZone.AddTrap(emitter);
        }
        #endregion

        if (isMainZone)
        {
            // The pool is preloaded again only when entering a main zone.
            ObjectPool.instance.RePreloadObjectPool();
        }

        //开始游戏首先添加等候队列里的所有角色
        for (int i = 0; i < waitingRoleList.Count; i++)
        {
            // Null entries are skipped.
            if (waitingRoleList[i] != null)
                AddRole(waitingRoleList[i]);
        }
        waitingRoleList.Clear();

        // Marking the zone initialised makes a later SetCurZone for it take the plain reactivation
        // branch.
        curZone.isInited = true;
        curZone.SetActive(true);
        curZone.PlayBGM();
        curZone.PlayerEnterZone(entranceIdx, onEnterFinished);

    }

    #endregion
    
    
    #region Role

    List<CombatRole> waitingRoleList = new List<CombatRole>();
    public void AddRole(CombatRole role)
    {
        // During zone loading curZone is already set, so roles go straight to the zone; the queue
        // only fills while no zone has ever been set.
        if (curZone != null)
            curZone.AddRole(role);
        else
            waitingRoleList.Add(role);
    }
    public void RemoveRole(CombatRole role)
    {
        // This method and the active object, blocker and first GetNearestRole forwards below need
        // curZone to be set.
        curZone.RemoveRole(role);
    }
    #endregion

    #region ActiveObject
    public void AddActiveObject(ActiveObject_Base obj)
    {
        curZone.AddActiveObject(obj);
    }
    public void RemoveActiveObject(ActiveObject_Base obj)
    {
        curZone.RemoveActiveObject(obj);
    }
    #endregion

    #region Blocker
    public void AddBlocker(BodyPart bp)
    {
        curZone.AddBlocker(bp);
    }
    public void RemoveBlocker(BodyPart bp)
    {
        curZone.RemoveBlocker(bp);
    }
    #endregion

    #region Loot
    //掉落物品
    public void AddLoot(int itemid,int lootCount, Vector2 pos)
    {
        StaticData_LootItem itemData = StaticDataManager.lootItemLib.GetLootItemById(itemid);
        AddLoot(itemData,lootCount,pos);
    }
    public void AddLoot(StaticData_LootItem itemData, int lootCount, Vector2 pos)
    {
        // Loot with null item data is ignored.
        if (itemData != null)
        {
            curZone.AddLoot(itemData,lootCount,pos);
        }
    }
    public void AddLootEquipment(StaticData_LootItem itemData, Vector2 pos,string enchant,float lastSkillTime)
    {
        if (itemData != null)
        {
            curZone.AddLootEquip(itemData, pos, enchant, lastSkillTime);
        }
    }
    #endregion

    #region BOSS相关
    public delegate void Delegate_CombatFieldInfo_OnSceneVictory();
    public Delegate_CombatFieldInfo_OnSceneVictory Event_OnSceneVictory;
    public void OnSceneVictory()
    {
        Debug.Log("Victory!");
        isVictory = true;
        // Subscribers run only when at least one is attached; isVictory is set either way.
        if (Event_OnSceneVictory != null)
        {
            Event_OnSceneVictory();
        }
    }
    public void OnSceneFailed()
    {
        Debug.Log("Victory!");
    }
    #endregion

    #region 角色位置信息

    public CombatRole GetNearestRole(EnumDefine.ENUM_TeamType teamType, Vector3 pos, float range,bool isIgonreNeutral = true)
    {
        return curZone.GetNearestRole(teamType, pos, range, isIgonreNeutral);
    }

    public CombatRole GetNearestRole( Vector3 pos, float range, Dictionary<EnumDefine.ENUM_TeamType,int> teamDic)
    {
        // With no current zone this overload returns null instead of forwarding.
        if (curZone == null)
        {
            return null;
        }
        return curZone.GetNearestRole(pos,range,teamDic);
    }

    #endregion

}
