/*
 * The player's combat role, used both for the main player and for copies of other players in the
 * room. It adds run resources (gold, soul, keys, HP bottles), attack adjustments by weapon type,
 * learnt talents and a passive manager on top of CombatRole. Each frame it reports action
 * cooldowns to their input keys. The PunRPC methods are called through Photon and change gold,
 * soul, keys or equipment on every copy. The zone methods hand control to CombatFieldInfo and
 * MultiPlay_Logic.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

public class CombatRole_Player : CombatRole
{
    /// <summary>
    /// Listeners get the role, its current bottle count and its maximum.
    /// </summary>
    public delegate void Delegate_CombatRolePlayer_OnAdjustHPBottle(CombatRole_Player role, int curValue, int maxValue);
    /// <summary>
    /// Raised through RaiseHPBottleEvent after every change to the current or maximum count.
    /// CleanHPBottleEvent drops every listener at once.
    /// </summary>
    public event Delegate_CombatRolePlayer_OnAdjustHPBottle Event_CombatRolePlayer_OnAdjustHPBottle;

    public int actorId;
    public int gold;
    public int soul;
    public int key;
    //100 and more: opens lockers without keys.
    public int hasKey;
    public int curHPBottle;
    public int maxHPBottle;
    public int followPetId;
    public int hairId;
    public Color hairColor = Color.white;
    //percent of the shop price paid.
    public int shopDiscount = 100;
    public float doubleChest;
    public float startCoin;
    public float showTreasureExitExtraChance;
    //attack percent by weapon type.
    public int wpnadjust_sword = 100;
    public int wpnadjust_twohand = 100;
    public int wpnadjust_bow = 100;
    //"[talentMapId:level]..." of the talents learnt.
    public string curTalentStr;

    /// <summary>
    /// These are not serialized and only exist once InitRole has made them.
    /// </summary>
    [System.NonSerialized] public RolePassiveManager passiveManager;
    [System.NonSerialized] public RoleInventory inventory;
    [System.NonSerialized] public List<CombatRole> petList;

    /// <summary>
    /// Without a weapon this is the base attack. Otherwise it is atkBase * (1 + atkPer + (adjust -
    /// 100) / 100). For example, atkBase 50, atkPer 0.2 and a bow adjust of 120 give 50 * 1.4 = 70.
    /// </summary>
    public override float atk
    {
        get
        {
            if (equipManager.weaponData == null)
            {
                return base.atk;
            }
            // The sword value is the default for every weapon type that is not two-handed, bow or
            // staff.
            int wpnAdjust = wpnadjust_sword;
            ENUM_EquipType wpnType = equipManager.weaponData.equipType;
            if (wpnType == ENUM_EquipType.E_Weapon_TwoHand)
            {
                wpnAdjust = wpnadjust_twohand;
            }
            else if (wpnType == ENUM_EquipType.E_Weapon_Bow || wpnType == ENUM_EquipType.E_Weapon_Staff)
            {
                wpnAdjust = wpnadjust_bow;
            }
            return roleAttr.atkBase.current * (1f + roleAttr.atkPer.current + (wpnAdjust - 100) / 100f);
        }
    }

    public override void InitRole(int rId, int aId, int atId, ENUM_TeamType team, int mId)
    {
        // These are created before base.InitRole, because AddAttrSources reads passiveManager.
        passiveManager = new RolePassiveManager();
        passiveManager.InitPassiveManager(this);
        inventory = new RoleInventory();
        petList = new List<CombatRole>();
        base.InitRole(rId, aId, atId, team, mId);
    }

    //the keys of the actions show how far their cooldown has run.
    protected override void Update()
    {
        base.Update();
        // The loop condition checks roleStateMachine on every pass, so nothing runs until the
        // state machine exists.
        for (int i = 0; roleStateMachine != null && i < roleStateMachine.actionStates.Count; i++)
        {
            State_Action action = roleStateMachine.actionStates[i];
            UI_Controller_Input_Key key = GetInputKey(action.actionName);
            if (key != null)
            {
                float cooldown = action.CurCooldown();
                // The fill is the time since lastSkillTime divided by the cooldown, clamped to
                // 0..1. A cooldown of 4 with 1 second passed gives 0.25. A cooldown of zero or
                // less always shows full.
                key.OnUpdateCooldown(cooldown > 0 ? Mathf.Clamp01((Time.time - action.lastSkillTime) / cooldown) : 1f);
            }
        }
    }

    public void SetPlayerData(float speed, string name)
    {
        roleMovement.speed = speed;
        roleName = name;
    }

    public void SetPlayerHair(int hId, Color c)
    {
        hairId = hId;
        hairColor = c;
        modelManager.SetHairStyle(hId, c);
    }

    protected override void AddAttrSources()
    {
        base.AddAttrSources();
        passiveManager.AddPassiveAttr(roleAttr);
        // Each entry of curTalentStr is "talentMapId:level".
        string[] talentArr = DataUtils.SplitStringToStringList(curTalentStr);
        for (int i = 0; i < talentArr.Length; i++)
        {
            string[] spl = talentArr[i].Split(':');
            // The talent map id leads to a talent id, which leads to the talent data.
            StaticData_TalentItem talentData = StaticDataManager.talentLib.GetTalentById(StaticDataManager.talentMapLib.GetTalentMapById(Fun.GetInt(spl[0])).talentId);
            // Only attribute boost talents add attributes here.
            if (talentData.talentType == ENUM_TalentType.E_Attr_Boost)
            {
                // The level is clamped to 0..talentMaxStack, so a saved level of 7 with a max
                // stack of 5 counts as 5.
                roleAttr.AddAttrStr(talentData.param1, Mathf.Clamp(Fun.GetInt(spl[1]), 0, talentData.talentMaxStack));
            }
        }
    }

    public void AdjustByTalentData(RuntimeData_Talent talentData)
    {
        // The string is rebuilt from the dictionary, and levels of zero or less are left out. For
        // example, {3:2, 5:0} becomes "[3:2]".
        curTalentStr = string.Empty;
        foreach (KeyValuePair<int, int> kv in talentData.talentDic)
        {
            if (kv.Value > 0)
            {
                curTalentStr += "[" + kv.Key + ":" + kv.Value + "]";
            }
        }
        RecalculateAttr();
    }

    public void OnSetReviveDebuff(int reviveHPPer)
    {
        roleAttr.reviveHPPer = reviveHPPer;
        RecalculateAttr();
    }

    //an unused revive passive brings the player back instead of dying.
    protected override void OnDie(Vector2 hitDir)
    {
        // With no unused revive, the normal death runs. A revive is used up only once.
        RolePassiveItem_Revive revive = passiveManager.GetUnusedRevive();
        if (revive == null)
        {
            base.OnDie(hitDir);
            return;
        }
        revive.SetIsUsed();
        RuntimeDataManager.combatFieldData.isRevived = true;
        OnSetReviveDebuff(revive.reviveHPPer);
        // This runs after OnSetReviveDebuff's recalculation, so it adds the max HP as
        // recalculated.
        roleAttr.AdjustHP(roleAttr.curMaxHP, true);
        roleStateMachine.ExecuteAnyAnimActionState("Revive");
    }

    public override void OnDieFinished()
    {
        // Only the main player's death opens the failed panel. Copies of other players do nothing
        // here.
        if (CombatFieldInfo.instance.mainPlayer == this)
        {
            UIManager.instance.combatfieldPanel.ShowFailedPanel();
        }
    }

    #region HP bottle
    public void OnSetHPBottle(int value)
    {
        // The value is clamped, so setting 9 with a max of 5 stores 5.
        curHPBottle = Mathf.Clamp(value, 0, maxHPBottle);
        RaiseHPBottleEvent();
    }

    public void OnSetMaxHPBottle(float value)
    {
        // The cast truncates, and the current count is lowered to fit. For example, 3 of 5 with a
        // new max of 2.5 becomes 2 of 2.
        maxHPBottle = (int)value;
        curHPBottle = Mathf.Min(curHPBottle, maxHPBottle);
        RaiseHPBottleEvent();
    }

    void RaiseHPBottleEvent()
    {
        // This check skips the call when nothing is subscribed.
        if (Event_CombatRolePlayer_OnAdjustHPBottle != null)
        {
            Event_CombatRolePlayer_OnAdjustHPBottle(this, curHPBottle, maxHPBottle);
        }
    }

    public void CleanHPBottleEvent()
    {
        Event_CombatRolePlayer_OnAdjustHPBottle = null;
    }
    #endregion

    #region gold soul key
    public void SetGold(float value)
    {
        // The cast truncates the fraction, so 12.9 stores 12.
        gold = (int)value;
    }

    public void SetSoul(int value)
    {
        soul = value;
    }

    public void SetKey(int value)
    {
        key = value;
    }

    [PunRPC]
    public void AdjustGoldNetwork(int value)
    {
        // A negative value spends gold. The floating text appears only on a gain.
        SetGold(gold + value);
        if (value > 0)
        {
            UIManager.instance.combatfieldPanel.SpawnGoldTxtAtPos("+" + value, modelManager.topPoint.position);
        }
    }

    [PunRPC]
    public void AdjustSoulNetwork(int value)
    {
        SetSoul(soul + value);
        if (value > 0)
        {
            // Only gains are recorded in the run's soul total.
            RuntimeDataManager.combatFieldData.OnMainplayerGetSoul(value);
            UIManager.instance.combatfieldPanel.SpawnSoulTxtAtPos("+" + value, modelManager.topPoint.position);
        }
    }

    [PunRPC]
    public void AdjustKeyNetwork(int value)
    {
        SetKey(key + value);
    }
    #endregion

    #region network
    //a copy of another player's role in this room.
    [PunRPC]
    public void InitRoleNetwork(string name, int aId, int rId, int roleAiId, int roleAttrId, int roleLevel, int mId,
        float curHP, int curHPCount, int curMP, int curRage)
    {
        // The copy is always set up as an ally.
        InitRole(rId, roleAiId, roleAttrId, ENUM_TeamType.E_Ally, mId);
        roleName = name;
        actorId = aId;
        // Each pool is moved by the sender's value minus its maximum. For example, curHP 60 with a
        // curMaxHP of 100 gives AdjustHP(-40).
        roleAttr.AdjustHP(curHP - roleAttr.curMaxHP, true);
        roleAttr.AdjustHPCount(curHPCount - roleAttr.maxHPCount);
        roleAttr.AdjustMP(curMP - roleAttr.maxMP);
        roleAttr.SetCurRage(curRage);
    }

    [PunRPC]
    public void OnEquipWpnNetwork(int equipId, string enchant, float lastSkillTime)
    {
        equipManager.EquipWeapon(this, equipId, enchant, lastSkillTime);
    }

    [PunRPC]
    public void OnEquipArmorNetwork(int equipId, string enchant, float lastSkillTime)
    {
        // Armour is passed the hair too, so the model keeps this player's hair style and colour.
        equipManager.EquipArmor(this, equipId, enchant, lastSkillTime, hairId, hairColor);
    }
    #endregion

    #region zones
    public void OnMainPlayerEnterNewZone()
    {
        // This stops movement, goes idle, points the camera at this role and shows the combat UI.
        curMoveDir = Vector2.zero;
        roleStateMachine.ChangeState(roleStateMachine.idleState);
        CameraManager.instance.target = this;
        UIManager.instance.ShowUI_CombatField();
    }

    //all players stand in a leave zone: the player goes through the one he stands in.
    public void OnPlayerMoveOut()
    {
        curMoveDir = Vector2.zero;
        // This passes the leave zone the main player stands in, or null when he stands in none.
        MultiPlay_Logic.instance.OnPlayerMoveOutFinished(GetCurLeaveZone());
    }

    public void OnMoveInTreausreZone()
    {
        CombatField_ZoneItem_Leave leaveZone = GetCurLeaveZone();
        // The role moves to the leave zone's next zone at its entrance index.
        // OnMainPlayerEnterNewZone runs once the switch is done.
        CombatFieldInfo.instance.SetCurZone(leaveZone.nextZone, leaveZone.entranceIdx, false, OnMainPlayerEnterNewZone);
    }

    /// <summary>
    /// This returns the first leave zone of the current zone that holds the main player, or null if
    /// none does.
    /// </summary>
    CombatField_ZoneItem_Leave GetCurLeaveZone()
    {
        List<CombatField_ZoneItem_Leave> leaveList = CombatFieldInfo.instance.curZone.zoneData.leaveZoneList;
        for (int i = 0; i < leaveList.Count; i++)
        {
            if (leaveList[i].isMainPlayerIn)
            {
                return leaveList[i];
            }
        }
        return null;
    }
    #endregion
}
