/*
 * Holds one combat zone's runtime contents (roles, active objects, blockers and traps) and answers
 * nearest-target and walkable-position queries over them. Awake registers the zone with
 * GameStarter; InitZone then gathers the scene-edit markers under it and closes every child
 * blocker. PlayerEnterZone places the main player and pets at an entrance and marks the field
 * active. After that, while this is the current zone, Update fires collision objects the player
 * touches and tracks one button-activated object as curActiveObject, mirrored by the input panel's
 * pick button. Loot is spawned through Photon and launched toward a nearby point, and ZoneDispose
 * destroys owned objects and traps and empties the lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

public class CombatField_Zones : MonoBehaviour {

    // set in the scene: GameStarter reads the exits as soon as the scene is loaded
    [Serializable]
    public class ZoneData
    {
        public List<CombatField_ZoneItem_Leave> leaveZoneList = new List<CombatField_ZoneItem_Leave>();
        /// <summary>
        /// World-space rectangle that IsActiveAtPos treats as the zone's bounds; Rect.Contains
        /// tests only x and y.
        /// </summary>
        public Rect cameraArea;
    }

    public ZoneData zoneData = new ZoneData();
    public string bgmPath;
    public List<Transform> entranceList = new List<Transform>();     // by entrance index
    /// <summary>
    /// Public and never set in this class; Update does no work while it is false.
    /// </summary>
    public bool isInited;

    /// <summary>
    /// Runtime-only lists filled by InitZone; NonSerialized keeps Unity from saving or restoring
    /// them with the scene.
    /// </summary>
    [NonSerialized] public List<SceneEdit_Role> enemyList = new List<SceneEdit_Role>();
    [NonSerialized] public List<SceneEdit_Spawner> spawnerList = new List<SceneEdit_Spawner>();
    [NonSerialized] public List<SceneEdit_ActiveObject> preActiveObjList = new List<SceneEdit_ActiveObject>();
    [NonSerialized] public List<SceneEdit_Trap> preTrapList = new List<SceneEdit_Trap>();
    [NonSerialized] public List<SceneEdit_StartManager> startActiveList = new List<SceneEdit_StartManager>();

    /// <summary>
    /// Live contents of the zone, changed through the Add and Remove methods and emptied by
    /// ZoneDispose.
    /// </summary>
    [NonSerialized] public List<CombatRole> roleList = new List<CombatRole>();
    [NonSerialized] public List<ActiveObject_Base> activeObjectList = new List<ActiveObject_Base>();
    [NonSerialized] public List<BodyPart> blockerList = new List<BodyPart>();
    [NonSerialized] public List<TrapEmitter> trapList = new List<TrapEmitter>();

    /// <summary>
    /// Loot lands at most 1.5 units from its drop point; the 0.5 is handed to LaunchLootItem as its
    /// flight time.
    /// </summary>
    const float LOOT_LAUNCH_RANGE = 1.5f;
    const float LOOT_LAUNCH_TIME = 0.5f;

    void Awake()
    {
        GameStarter.instance.OnCombatFieldZoneLoaded(this);
    }

    public void InitZone()
    {
        // Role markers are gathered including inactive ones; any marker sitting under a
        // SceneEdit_Spawner is then dropped, leaving only roles placed directly in the zone.
        GetComponentsInChildren(true, enemyList);
        enemyList.RemoveAll(r => r.GetComponentInParent<SceneEdit_Spawner>() != null);
        GetComponentsInChildren(true, spawnerList);
        GetComponentsInChildren(true, preActiveObjList);
        GetComponentsInChildren(true, preTrapList);
        GetComponentsInChildren(true, startActiveList);

        // Each child blocker starts closed with no animation; the third argument recalculates its
        // box and registers it through CombatFieldInfo.AddBlocker.
        foreach (SceneObject_Blocker blocker in GetComponentsInChildren<SceneObject_Blocker>(true))
        {
            blocker.SetBlockerActive(true, false, true);
        }
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
        // Hiding the zone also clears the pick target, so the input panel's button is hidden.
        if (!value)
        {
            SetCurActiveObject(null);
        }
    }

    public void PlayBGM()
    {
        // With no bgmPath, StartBGM is not called at all.
        if (!string.IsNullOrEmpty(bgmPath))
        {
            BGMManager.instance.StartBGM(bgmPath);
        }
    }

    public void PlayerEnterZone(int entranceIdx, Action onFinished)
    {
        // entranceIdx indexes entranceList directly; an index outside the list throws before
        // anything is moved.
        Vector3 pos = entranceList[entranceIdx].position;
        CombatRole_Player player = CombatFieldInfo.instance.mainPlayer;
        // z mirrors y, as in every placement in this class.
        player.transform.position = new Vector3(pos.x, pos.y, pos.y);
        AddRole(player);
        for (int i = 0; i < player.petList.Count; i++)
        {
            // Each pet lands at a random point within one unit of the entrance.
            Vector2 offset = UnityEngine.Random.insideUnitCircle;
            player.petList[i].transform.position = new Vector3(pos.x + offset.x, pos.y + offset.y, pos.y + offset.y);
            AddRole(player.petList[i]);
        }
        // isActive is raised only after the player and pets are in roleList, and onFinished runs
        // right after, in the same call.
        CombatFieldInfo.instance.isActive = true;
        if (onFinished != null)
        {
            onFinished();
        }
    }

    // leaving the level: everything the zone holds goes
    public void ZoneDispose()
    {
        // Iterates a snapshot so that changes to activeObjectList during OnDispose cannot disturb
        // the loop; the null check skips objects Unity has already destroyed.
        foreach (ActiveObject_Base obj in activeObjectList.ToArray())
        {
            if (obj != null)
            {
                obj.OnDispose();
                Destroy(obj.gameObject);
            }
        }
        activeObjectList.Clear();
        foreach (TrapEmitter trap in trapList)
        {
            if (trap != null)
            {
                Destroy(trap.gameObject);
            }
        }
        trapList.Clear();
        // Roles and blockers are only forgotten here, not destroyed.
        roleList.Clear();
        blockerList.Clear();
        SetCurActiveObject(null);
    }

    #region Role
    public void AddRole(CombatRole role)
    {
        // Duplicates are ignored, so adding the same role again, e.g. on a later entry, is
        // harmless.
        if (!roleList.Contains(role))
        {
            roleList.Add(role);
        }
    }

    public void RemoveRole(CombatRole role)
    {
        roleList.Remove(role);
    }

    /// <summary>
    /// Nearest living role not on teamType; with isIgonreNeutral true (the default), neutral roles
    /// are skipped too.
    /// </summary>
    public CombatRole GetNearestRole(ENUM_TeamType teamType, Vector3 pos, float range, bool isIgonreNeutral = true)
    {
        return GetNearestRole(pos, range, r => r.teamType != teamType && !(isIgonreNeutral && r.teamType == ENUM_TeamType.E_Neutral));
    }

    /// <summary>
    /// Matches roles whose team is a key of teamDic; the int values are not read.
    /// </summary>
    public CombatRole GetNearestRole(Vector3 pos, float range, Dictionary<ENUM_TeamType, int> teamDic)
    {
        return GetNearestRole(pos, range, r => teamDic.ContainsKey(r.teamType));
    }

    /// <summary>
    /// Starts with range as the best distance, so only roles within range qualify, and returns null
    /// if none do. Because of &lt;=, the later of two equally near roles wins. Distance uses x and
    /// y only, e.g. pos (0,0,5) and a role at (3,4,0) are 5 apart.
    /// </summary>
    CombatRole GetNearestRole(Vector3 pos, float range, Predicate<CombatRole> match)
    {
        CombatRole nearest = null;
        float nearestDis = range;
        for (int i = 0; i < roleList.Count; i++)
        {
            CombatRole role = roleList[i];
            if (role == null || role.isDie || !match(role))
            {
                continue;
            }
            float dis = Vector2.Distance(pos, role.position);
            if (dis <= nearestDis)
            {
                nearest = role;
                nearestDis = dis;
            }
        }
        return nearest;
    }
    #endregion

    #region ActiveObject
    public void AddActiveObject(ActiveObject_Base obj)
    {
        if (!activeObjectList.Contains(obj))
        {
            activeObjectList.Add(obj);
            // Reparenting under the zone means the object is hidden along with the zone.
            obj.transform.SetParent(transform);
        }
    }

    public void RemoveActiveObject(ActiveObject_Base obj)
    {
        activeObjectList.Remove(obj);
        // Removing the current pick target also hides the pick button.
        if (obj == curActiveObject)
        {
            SetCurActiveObject(null);
        }
    }

    /// <summary>
    /// Same scan as GetNearestRole, over active LootItem entries whose item type is a key of
    /// filterTypeDic; other active objects fail the as-cast and are skipped.
    /// </summary>
    public LootItem GetNearestLoot(Vector3 pos, float range, Dictionary<ENUM_ItemType, int> filterTypeDic)
    {
        LootItem nearest = null;
        float nearestDis = range;
        for (int i = 0; i < activeObjectList.Count; i++)
        {
            LootItem item = activeObjectList[i] as LootItem;
            if (item == null || !item.isActive || !filterTypeDic.ContainsKey(item.itemData.itemType))
            {
                continue;
            }
            float dis = Vector2.Distance(pos, item.transform.position);
            if (dis <= nearestDis)
            {
                nearest = item;
                nearestDis = dis;
            }
        }
        return nearest;
    }
    #endregion

    #region Blocker / Trap
    public void AddBlocker(BodyPart bp)
    {
        if (!blockerList.Contains(bp))
        {
            blockerList.Add(bp);
        }
    }

    public void RemoveBlocker(BodyPart bp)
    {
        blockerList.Remove(bp);
    }

    public void AddTrap(TrapEmitter trap)
    {
        // Unlike the other Add methods there is no duplicate check; the trap is reparented under
        // the zone.
        trapList.Add(trap);
        trap.transform.SetParent(transform);
    }

    // inside the zone's area and not in a blocker
    public bool IsActiveAtPos(Vector3 pos)
    {
        if (!zoneData.cameraArea.Contains(pos))
        {
            return false;
        }
        // A point inside any registered blocker's box is rejected, even when it lies within
        // cameraArea.
        for (int i = 0; i < blockerList.Count; i++)
        {
            if (CombatFieldUtils.IsPointInBox(blockerList[i].bodyBox, pos))
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    #region Loot
    public void AddLoot(StaticData_LootItem itemData, int lootCount, Vector2 pos)
    {
        // Each item gets its own random landing point; a count of zero or less spawns nothing.
        for (int i = 0; i < lootCount; i++)
        {
            SpawnLootItem("AcitveObject/LootItem", itemData, pos);
        }
    }

    public void AddLootEquip(StaticData_LootItem itemData, Vector2 pos, string enchant, float lastSkillTime)
    {
        // Only one equipment item is spawned, and its enchant and lastSkillTime are sent to all
        // clients by RPC after it exists.
        SpawnLootItem("AcitveObject/LootItem_Equipment", itemData, pos).photonView.RPC("SetEnchantAndSkillTime", PhotonTargets.All, enchant, lastSkillTime);
    }

    LootItem SpawnLootItem(string resPath, StaticData_LootItem itemData, Vector2 pos)
    {
        Vector3 sPos = new Vector3(pos.x, pos.y, pos.y);
        // The target is a random point within LOOT_LAUNCH_RANGE. If that point is outside
        // cameraArea or inside a blocker, the item drops in place instead.
        Vector2 tPos = pos + UnityEngine.Random.insideUnitCircle * LOOT_LAUNCH_RANGE;
        if (!IsActiveAtPos(tPos))
        {
            tPos = pos;
        }
        // The object is created on every client; RPCs to all clients then set its item id and
        // start the launch from sPos to tPos.
        LootItem item = PhotonNetwork.Instantiate(resPath, sPos, Quaternion.identity, 0).GetComponent<LootItem>();
        item.photonView.RPC("InitLootItemNetwork", PhotonTargets.All, itemData.itemId);
        item.photonView.RPC("LaunchLootItem", PhotonTargets.All, sPos, new Vector3(tPos.x, tPos.y, tPos.y), LOOT_LAUNCH_TIME);
        return item;
    }
    #endregion

    #region Main player and active objects
    const float ACTIVE_RANGE = 0.5f;
    /// <summary>
    /// The only action order OnClickActionBTN reacts to.
    /// </summary>
    public const string PICK_ORDER = "ACTION_PICK";
    /// <summary>
    /// Assigned only through SetCurActiveObject, which keeps it and the input panel in step.
    /// </summary>
    public ActiveObject_Base curActiveObject;

    void Start()
    {
        // The handler is added in Start and removed in OnDestroy, so UIManager's input panel must
        // exist at both points.
        UIManager.instance.combatfieldPanel.inputPanel.Event_OnClickActionBTN += OnClickActionBTN;
    }

    void OnDestroy()
    {
        UIManager.instance.combatfieldPanel.inputPanel.Event_OnClickActionBTN -= OnClickActionBTN;
    }

    // the main player touches collision objects and may pick the button-click object he stands at
    void Update()
    {
        CombatRole_Player player = CombatFieldInfo.instance.mainPlayer;
        if (!isInited || player == null || CombatFieldInfo.instance.curZone != this)
        {
            return;
        }
        // Collision objects fire on every frame the player overlaps them; of the button objects,
        // only the first in list order becomes the target.
        ActiveObject_Base target = null;
        // A dead player touches nothing, so the target becomes null and the button is hidden.
        if (!player.isDie)
        {
            // A snapshot keeps the loop stable if OnRoleActive changes activeObjectList.
            foreach (ActiveObject_Base obj in activeObjectList.ToArray())
            {
                if (obj == null || !obj.isActive || !CombatFieldUtils.IsPointInBox(obj.modelManager.bodySize.bodyBox, player.positionV2, ACTIVE_RANGE))
                {
                    continue;
                }
                if (obj.actionType == ActiveObject_Base.Enum_ActiveActionType.E_Collision)
                {
                    obj.OnRoleActive(player);
                }
                else if (target == null)
                {
                    target = obj;
                }
            }
        }
        // The UI is updated only when the target changes, not every frame.
        if (target != curActiveObject)
        {
            SetCurActiveObject(target);
        }
    }

    void SetCurActiveObject(ActiveObject_Base obj)
    {
        curActiveObject = obj;
        UI_Controller_Input input = UIManager.instance.combatfieldPanel.inputPanel;
        // Null hides the button, and normal objects get a hint at their top point. Any other
        // object is read as an item: from LootItem when objType is E_LootItem, otherwise it must
        // be an ActiveObject_SingleItem.
        if (obj == null)
        {
            input.HidePickBTN();
        }
        else if (obj.objType == ActiveObject_Base.Enum_ActiveObjectType.E_Normal)
        {
            input.ShowActiveHint(obj.modelManager.topPoint.position, obj);
        }
        else
        {
            StaticData_LootItem itemData = obj.objType == ActiveObject_Base.Enum_ActiveObjectType.E_LootItem ? ((LootItem)obj).itemData : ((ActiveObject_SingleItem)obj).itemData;
            LootItem_Equipment equip = obj.GetComponent<LootItem_Equipment>();
            // Equipment shows its enchant; plain items get a flag that is true when the item id is
            // not in the secret set.
            if (equip != null)
            {
                input.ShowPickEquipmentBTN(obj.modelManager.topPoint.position, itemData, equip.enchant);
            }
            else
            {
                input.ShowPickItemBTN(obj.modelManager.topPoint.position, itemData, !RuntimeDataManager.combatFieldData.IsLootItemInSecret(itemData.itemId));
            }
        }
    }

    // the pick button activates the object the main player stands at
    void OnClickActionBTN(string actionOrder, bool isKeyDown)
    {
        // Acts only on key-down of PICK_ORDER and only when the target is still active.
        if (isKeyDown && actionOrder == PICK_ORDER && curActiveObject != null && curActiveObject.isActive)
        {
            // The target is cleared before OnRoleActive runs, hiding the button first; the local
            // copy keeps the object after the field is reset.
            ActiveObject_Base obj = curActiveObject;
            SetCurActiveObject(null);
            obj.OnRoleActive(CombatFieldInfo.instance.mainPlayer);
        }
    }
    #endregion
}
