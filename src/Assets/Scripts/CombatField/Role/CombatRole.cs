/*
 * A combat role. InitRole must run first: it looks up the role, attribute and AI data and builds
 * the attribute, status, movement, equipment, buff, state machine and AI objects that the other
 * methods use. Each frame the state machine runs, then the AI and buffs, unless the role is dead.
 * A skill is added as a state-machine action, an AI item and, for the main player, an on-screen
 * key. Attacks strike when a skill animation starts, by spawning a projectile or by hitting
 * other-team roles inside the skill's rectangle. TakeDamage applies status checks, the HP change,
 * floating text and hit reactions, and death goes through OnDie.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

public class CombatRole : Photon.MonoBehaviour
{
    public delegate void Delegate_CombatRole_OnDie(CombatRole role, Vector2 hitDir);
    public event Delegate_CombatRole_OnDie Event_OnDie;

    public int roleId;
    public int aiId;
    public int attrId;
    public int missionId;
    public string roleName;
    public ENUM_TeamType teamType;
    public bool isBoss;
    /// <summary>
    /// Dead means HP at or below 0. A role with no attributes yet, before InitRole, counts as
    /// alive.
    /// </summary>
    public bool isDie { get { return roleAttr != null && roleAttr.curHP <= 0; } }
    public bool isEnterAlarmState;
    public Vector2 curMoveDir;

    public RoleModelManager modelManager;
    public RoleSoundManager soundManager;

    [System.NonSerialized] public StaticData_RoleItem roleData;
    [System.NonSerialized] public RoleAttribute roleAttr;
    [System.NonSerialized] public RoleStatus roleStatus;
    [System.NonSerialized] public RoleMovement roleMovement;
    [System.NonSerialized] public RoleEquipManager equipManager;
    [System.NonSerialized] public RoleBuffManager buffManager;
    [System.NonSerialized] public StateMachine roleStateMachine;
    [System.NonSerialized] public RoleAIManager aiManager;

    public Vector3 position { get { return transform.position; } }
    public Vector2 positionV2 { get { return new Vector2(transform.position.x, transform.position.y); } }
    public float x { get { return transform.position.x; } }
    public float y { get { return transform.position.y; } }

    public virtual float atk
    {
        // A base of 40 with atkPer 0.25 gives 40 · 1.25 = 50.
        get { return roleAttr.atkBase.current * (1f + roleAttr.atkPer.current); }
    }

    public virtual void InitRole(int rId, int aId, int atId, ENUM_TeamType team, int mId)
    {
        roleId = rId;
        aiId = aId;
        attrId = atId;
        missionId = mId;
        teamType = team;
        roleData = StaticDataManager.roleLib.GetRoleItemById(rId);
        roleName = roleData.roleName;
        isBoss = roleData.isBoss;
        curMoveDir = Vector2.zero;

        modelManager.SetRoleOwner(this, roleData.modelSize, roleData.effectSize);
        roleAttr = new RoleAttribute();
        roleAttr.InitAttr(StaticDataManager.roleAttrLib.GetAttrItemById(atId));
        roleStatus = new RoleStatus();
        roleStatus.InitStatus(roleData);
        roleMovement = new RoleMovement();
        roleMovement.InitMovement(this, roleData.speed);
        equipManager = new RoleEquipManager();
        buffManager = new RoleBuffManager();
        buffManager.InitBuffManager(this);

        roleStateMachine = new StateMachine(this);
        StaticData_RoleAIItem aiData = StaticDataManager.roleAILib.GetRoleAIItemById(aId);
        isEnterAlarmState = aiData.isPlayAlarmAni;
        aiManager = new RoleAIManager();
        aiManager.InitAiManager(this, aiData);
    }

    protected virtual void Update()
    {
        if (roleStateMachine == null || isDie)
        {
            return;
        }
        roleStateMachine.Execute();
        // Checked again after the step, so a role that died during it runs no AI or buffs.
        if (isDie)
        {
            return;
        }
        aiManager.Update(Time.deltaTime * TimeManager.timeScale);
        buffManager.UpdateBuff();
    }

    //the stats from their basic values plus everything worn, learnt and taken.
    public void RecalculateAttr()
    {
        // The old max HP is kept so OnMaxHPChanged can heal by a gain or cap after a loss. The
        // reset must come before the sources are added, or they would stack on each call.
        float oldMaxHP = roleAttr.curMaxHP;
        roleAttr.ResetCurrent();
        AddAttrSources();
        roleAttr.OnMaxHPChanged(oldMaxHP);
    }

    /// <summary>
    /// Subclasses override this to add further sources. The base adds equipment, then buffs.
    /// </summary>
    protected virtual void AddAttrSources()
    {
        equipManager.AddEquipAttr(roleAttr);
        buffManager.AddBuffAttr(roleAttr);
    }

    public void OnUpdateMoveDir(Vector2 dir)
    {
        curMoveDir = dir;
    }

    public void OnGetActionOrder(string actionName)
    {
        roleStateMachine.ExecuteActionState(actionName, true);
    }

    public void AddNewSkill(int skillId, float lastSkillTime)
    {
        StaticData_SkillItem skillData = StaticDataManager.skillLib.GetSkillById(skillId);
        // Removing the action first lets a skill be added again without a duplicate. The animation
        // list is cloned, so the state machine gets its own array rather than the table's.
        roleStateMachine.RemoveAction(skillData.actionName);
        roleStateMachine.AddAction(skillData.actionName, (string[])skillData.skillAnimList.Clone(), lastSkillTime, skillData.isIgnoreCanBreak,
            skillData.skillMP, skillData.skillRage, skillData.skillCooldown, true, skillData.skillId.ToString());
        aiManager.AddNewSkillAIItem(skillData);
        // Only the main player gets a key back. For other roles the input panel is not touched.
        UI_Controller_Input_Key key = GetInputKey(skillData.actionName);
        if (key != null)
        {
            key.UpdateInputKeyForAction(this, skillData);
        }
    }

    public void RemoveSkill(int skillId)
    {
        StaticData_SkillItem skillData = StaticDataManager.skillLib.GetSkillById(skillId);
        roleStateMachine.RemoveAction(skillData.actionName);
        aiManager.RemoveSkillAIItem(skillId);
        UI_Controller_Input_Key key = GetInputKey(skillData.actionName);
        if (key != null)
        {
            key.DisposeInputKey(true);
        }
    }

    //the main player's on-screen key that sends this action (the key's value is the action's name).
    protected UI_Controller_Input_Key GetInputKey(string actionName)
    {
        if (this != CombatFieldInfo.instance.mainPlayer)
        {
            return null;
        }
        UI_Controller_Input input = UIManager.instance.combatfieldPanel.inputPanel;
        // Only these four keys are searched, and the first whose value matches the action's name
        // is returned.
        foreach (UI_Controller_Input_Key key in new[] { input.mainBTNKey, input.action2BTNKey, input.action3BTNKey, input.moveActionBTNKey })
        {
            if (key.keyValue == actionName)
            {
                return key;
            }
        }
        return null;
    }

    //the area a skill reaches from this role, as the AI measures it.
    public Rect GetSkillRect(StaticData_SkillItem skillData)
    {
        // The AI range is scaled by model size and then centred on the role, with x mirrored by
        // facing. For example, x 1, y 0, width 2, height 1 at size 2 becomes x 2, width 4, height
        // 2. From a role at x 5, the centre lands at 7 facing right or 3 facing left.
        Rect rect = new Rect(skillData.aiActiveRange);
        rect.x *= modelManager.size;
        rect.y *= modelManager.size;
        rect.width *= modelManager.size;
        rect.height *= modelManager.size;
        rect.center = new Vector2(roleMovement.facingRight ? x + rect.x : x - rect.x, y + rect.y);
        return rect;
    }

    //each animation of a skill strikes once as it starts: a projectile flies, or the roles of other teams in reach in the zone are hit.
    public void OnActionAnimationStart(State_Action action)
    {
        StaticData_SkillItem skillData = StaticDataManager.skillLib.GetSkillById(Fun.GetInt(action.param1));
        // crit is a percent. With crit 25, the roll of 0–99 is below 25 in 25 of 100 cases.
        bool isCrit = Random.Range(0, 100) < roleAttr.crit.current;
        // An empty param2 means a damage factor of 1.
        float skillAdjust = string.IsNullOrEmpty(skillData.param2) ? 1f : Fun.GetFloat(skillData.param2);
        int projectileId = Fun.GetInt(skillData.param1);
        Rect rect = GetSkillRect(skillData);
        // A positive projectile id in param1 makes this a ranged strike, and no direct hits happen
        // then.
        if (projectileId > 0)
        {
            // The projectile aims at the AI's target. With no target, it aims at the rectangle's
            // far edge in the facing direction, at the role's own height.
            Vector2 targetPos = aiManager.targetRole != null ? aiManager.targetRole.positionV2 : new Vector2(roleMovement.facingRight ? rect.xMax : rect.xMin, y);
            BaseProjectile.Spawn(StaticDataManager.projectileLib.GetProjectileById(projectileId), this, skillAdjust, isCrit, targetPos);
            return;
        }
        Vector2 hitDir = new Vector2(roleMovement.facingRight ? 1 : -1, 0);
        List<CombatRole> roles = CombatFieldInfo.instance.curZone.roleList;
        // Walks backwards. Every living other-team role whose position lies in the rectangle is
        // hit, so one swing can hit several roles.
        for (int i = roles.Count - 1; i >= 0; i--)
        {
            CombatRole target = roles[i];
            if (target == null || target.isDie || target.teamType == teamType || !rect.Contains(target.positionV2))
            {
                continue;
            }
            DMGResult result = DamageCalculator.CalculateDMG(this, target, skillAdjust, isCrit);
            target.TakeDamage(-result.damageValue, result.hitType, result.damageType, hitDir, false, false);
            DamageCalculator.RecycleDamageResult(result);
            OnHitRole(target);
        }
    }

    //a player this role's hit (or projectile) has killed counts it.
    public void OnHitRole(CombatRole target)
    {
        // Called after the damage is applied, so isDie already shows whether this hit killed a
        // player.
        if (target.isDie && target is CombatRole_Player)
        {
            RuntimeDataManager.combatFieldData.OnPlayerBeKilledByRole(roleId);
        }
    }

    //value is the change of HP (negative hurts). Ignoring status hurts even roles that cannot be hit or are dodging.
    public void TakeDamage(float value, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir, bool isIgnoreStatus, bool isIgnoreShield)
    {
        if (isDie)
        {
            return;
        }
        if (!isIgnoreStatus)
        {
            // A role that cannot be hit or cannot take damage takes nothing. If it is in its
            // wait-be-hit state, that state's OnBeHit is called instead.
            if (!roleStatus.canBeHit.curStatus || !roleStatus.canTakeDamage.curStatus)
            {
                if (roleStateMachine.IsInState(roleStateMachine.waitBeHitSate))
                {
                    roleStateMachine.waitBeHitSate.OnBeHit();
                }
                return;
            }
            // A miss result or a dodging role shows the resist text and takes no damage.
            if (hitType == DMGResult.Enum_DMG_HitType.E_Miss || roleAttr.isMiss)
            {
                UIManager.instance.combatfieldPanel.SpawnResistTxtAtPos(modelManager.topPoint.position);
                return;
            }
        }
        // Only roles that are neither bosses nor on the ally team show a floating HP bar.
        if (!isBoss && teamType != ENUM_TeamType.E_Ally)
        {
            UIManager.instance.combatfieldPanel.SubmitFloatingHPBar(this);
        }
        roleAttr.AdjustHP(value, isIgnoreShield);
        // The text shows the whole part of the value without its sign, so −12.7 shows as 12.
        UIManager.instance.combatfieldPanel.SpawnDamageTxtAtPos("" + Mathf.Abs((int)value), hitType == DMGResult.Enum_DMG_HitType.E_Crit,
            dmgType, modelManager.topPoint.position);
        // Checked after AdjustHP, which starts the next bar when more are left, so death comes
        // only when the last bar empties.
        if (roleAttr.curHP <= 0)
        {
            OnDie(hitDir);
            return;
        }
        if (value < 0)
        {
            PlaySound(soundManager.roleHitSFX);
            // When status is ignored or canBeHitBreak is off, the role only plays the hit sound
            // and keeps its current state.
            if (isIgnoreStatus || !roleStatus.canBeHitBreak.curStatus)
            {
                return;
            }
            // A crit on a role that can be pushed back enters the hit-back state with half the hit
            // direction. Any other hit enters the plain hit state.
            if (hitType == DMGResult.Enum_DMG_HitType.E_Crit && roleStatus.canBeHitBack.curStatus)
            {
                roleStateMachine.EnterHitBackState(hitDir * 0.5f, 0.2f, TweenLiteDesc.EaseType.EaseOut);
            }
            else
            {
                roleStateMachine.EnterHitState(hitDir);
            }
        }
    }

    protected virtual void OnDie(Vector2 hitDir)
    {
        curMoveDir = Vector2.zero;
        buffManager.RemoveAllBuff();
        PlaySound(soundManager.roleDieSFX);
        // Only enemy deaths count as the player's kills and unlock items.
        if (teamType == ENUM_TeamType.E_Enemy)
        {
            OnKilledByPlayer();
        }
        roleStateMachine.ChangeState(roleStateMachine.dieState);
        if (Event_OnDie != null)
        {
            Event_OnDie(this, hitDir);
        }
    }

    //counted for the monster library; a kill unlocks the equipment and passives the role table names, for the end of the run.
    void OnKilledByPlayer()
    {
        RuntimeData_CombatField fieldData = RuntimeDataManager.combatFieldData;
        fieldData.OnPlayerKillRole(roleId);
        for (int i = 0; i < roleData.unlockItemList.Length; i++)
        {
            int equipId = roleData.unlockItemList[i];
            // Each item is shown once: only when it is still locked in the saved data and not
            // already unlocked this run.
            if (RuntimeDataManager.equipData.GetEquipLocked(equipId) && !fieldData.GetEquipUnlocked(equipId))
            {
                fieldData.UnlockEquip(equipId);
                UIManager.instance.combatfieldPanel.ShowUnlockEquipment(StaticDataManager.equipmentLib.GetEquipmentById(equipId));
            }
        }
        for (int i = 0; i < roleData.unlockPassiveList.Length; i++)
        {
            int passiveId = roleData.unlockPassiveList[i];
            if (RuntimeDataManager.passiveData.GetPassiveLocked(passiveId) && !fieldData.unlockedPassiveList.Contains(passiveId))
            {
                fieldData.UnlockPassive(passiveId);
                UIManager.instance.combatfieldPanel.ShowUnlockPassive(StaticDataManager.passiveLib.GetPassiveById(passiveId));
            }
        }
    }

    //the die animation is over: a role that disappears goes.
    public virtual void OnDieFinished()
    {
        // Roles whose data marks them to disappear are destroyed; others stay in the scene.
        if (roleData.isDieDisappear)
        {
            Destroy(gameObject);
        }
    }

    protected void PlaySound(string sfx)
    {
        if (!string.IsNullOrEmpty(sfx))
        {
            SoundCue.PlayPrefabAndDestroy(sfx);
        }
    }
}
