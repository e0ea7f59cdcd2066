/*
 * Holds the shared enemy AI: per tick it finds the nearest role, moves to a random offset around
 * it, and, when the combat cooldown allows, fires a skill chosen by weight among those off
 * cooldown whose range covers the target. Action callbacks close the loop: OnActionActived stamps
 * the skill's cooldown and freezes timers, and OnActionFinished rolls the next combat time, a
 * stupid-delay pause and a new offset. Every random delay is scaled by aiCooldownAdjustPercent.
 * InitAiManager must run first, since Update and the offset methods read aiData. RoleAIItem pairs
 * a skill's data with the time it was last used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EnumDefine;

[System.Serializable]
public class RoleAIManager
{
    public CombatRole roleOwner;
    public bool isAIWorking;
    public Vector2 spawnPos;

    /// <summary>
    /// Offset from targetRole to move to, re-rolled by ResetTargetOffset and zeroed while an action
    /// runs.
    /// </summary>
    protected Vector2 targetOffset;
    /// <summary>
    /// Time after which a skill may be picked; pushed far ahead while an action runs and recomputed
    /// when it finishes.
    /// </summary>
    public float nextCombatTime;
    /// <summary>
    /// Goes false on reaching the offset and true whenever a new offset is rolled.
    /// </summary>
    protected bool canMove;
    /// <summary>
    /// Time after which Update rolls a new offset around the target.
    /// </summary>
    protected float nextResetPosTime;

    public CombatRole targetRole;
    public Vector3 targetPos;

    [SerializeField]
    protected StaticData_RoleAIItem _aiData;

    [SerializeField]
    public List<RoleAIItem> aiItemList;

    /// <summary>
    /// Pause in seconds that Update counts down before doing anything else.
    /// </summary>
    protected float stupidDelay;
    /// <summary>
    /// Search range used until a target has been found once; recheckRange is used after that.
    /// </summary>
    protected float alarmRange;
    protected float recheckRange;
    protected bool hadFoundTarget;

    /// <summary>
    /// Min and max, in seconds, for the random combat cooldown.
    /// </summary>
    private Vector2 combatCDRange;
    /// <summary>
    /// Min and max, in seconds, for the random stupid delay.
    /// </summary>
    private Vector2 stupidDelayRange;

    /// <summary>
    /// Flipped each eligible tick so skill selection runs on every other one.
    /// </summary>
    protected bool isCheckAction;

    private float nextCleanTargetTime;

    /// <summary>
    /// Scales AI delays by scene progress: prefix index 1 gives 1, 3 gives 0.6, and 6 or more gives
    /// 0 clamped up to 0.05; index 0 gives 1.2 clamped to 1.
    /// </summary>
    public static float aiCooldownAdjustPercent
    {
        get
        {
            return Mathf.Clamp(((50 - (RuntimeDataManager.combatFieldData.curScenePrefixIdx - 1) * 10) / 50f), 0.05f, 1);
        }
    }

    public StaticData_RoleAIItem aiData
    {
        get
        {
            return _aiData;
        }
    }

    /// <summary>
    /// Resets all AI state from aiD and registers its skills on the role; isAIWorking starts false.
    /// </summary>
    public void InitAiManager(CombatRole role, StaticData_RoleAIItem aiD)
    {
        roleOwner = role;
        isAIWorking = false;
        canMove = true;
        _aiData = aiD;
        alarmRange = aiD.aiAlarmRange;
        recheckRange = aiD.aiAlarmRange;
        stupidDelayRange = aiD.stupidCd;
        combatCDRange = aiD.combatCd;
        hadFoundTarget = false;
        // Bosses get an infinite recheck range, so after the first find they search the whole
        // field.
        if (role.isBoss)
        {
            ResetRecheckRange(float.PositiveInfinity);
        }
        // The AI item list starts empty; entries come only through AddNewSkillAIItem.
        aiItemList = new List<RoleAIItem>();
        for (int i = 0; i < aiData.skillItems.Length; i++)
        {
            roleOwner.AddNewSkill(aiData.skillItems[i].skillId, Time.time);
        }
    }

    public void AddNewSkillAIItem(StaticData_SkillItem skillItem)
    {
        RoleAIItem aiItem = new RoleAIItem();
        aiItem.skillData = skillItem;
        // Zero lets the skill pass the cooldown check once Time.time exceeds its cooldown.
        aiItem.lastActiveTime = 0f;
        aiItemList.Add(aiItem);
    }

    /// <summary>
    /// Walks backward so RemoveAt does not skip the next entry; all entries with the id are
    /// removed.
    /// </summary>
    public void RemoveSkillAIItem(int id)
    {
        for (int i = this.aiItemList.Count - 1; i >= 0; i--)
        {
            if (aiItemList[i].skillData.skillId == id)
            {
                aiItemList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Only the Photon master client runs this AI.
    /// </summary>
    public virtual void Update(float dt)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        if (!isAIWorking || aiData == null || roleOwner.isDie)
        {
            return;
        }

        // While the pause is positive, the tick only counts it down.
        if (stupidDelay > 0)
        {
            stupidDelay -= dt;
            return;
        }

        bool doLogic = true;
        // When the clean timer expires, the target is dropped and doLogic goes false, so a target
        // refound in the same tick does not retrigger the alarm state.
        if (targetRole != null && Time.time > nextCleanTargetTime)
        {
            CleanTarget();
            doLogic = false;
        }


        if (targetRole != null)
        {
            if (Time.time > nextResetPosTime)
            {
                ResetTargetOffset();
            }
            //保持距离
            if (canMove)
            {
                targetPos = new Vector3(targetRole.x + targetOffset.x, targetRole.y + targetOffset.y, 0);
                if (Vector2.Distance(targetPos, roleOwner.transform.position) < 0.1f)
                {
                    roleOwner.OnUpdateMoveDir(Vector2.zero);
                    canMove = false;
                }
                else
                {
                    roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
                }

                // An offset point outside the zone's active area is replaced at once.
                if (!CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
                {
                    ResetTargetOffset();
                }
            }
        }
        else
        {
            //寻找敌人
            FindNearestTarget();

            //进入警戒状态，强行打断行为
            if (doLogic && roleOwner.isEnterAlarmState && targetRole != null)
            {
                // Entering alarm turns the role toward the new target, switches state and returns,
                // so no attack is tried that tick.
                roleOwner.roleMovement.UpdateFacing(targetRole.positionV2 - roleOwner.positionV2, false);
                roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.alarmState);
                return;
            }
        }

        //等待攻击
        if (targetRole != null && Time.time > nextCombatTime && roleOwner.roleStatus.canAttack.curStatus)
        {
            isCheckAction = !isCheckAction;
            if (isCheckAction)
            {
                //筛选可用技能
                List<RoleAIItem> list = new List<RoleAIItem>();
                int totalWeight = 0;
                for (int i = 0; i < aiItemList.Count; i++)
                {
                    if (Time.time < aiItemList[i].lastActiveTime + aiItemList[i].skillData.skillCooldown)
                    {
                        continue;
                    }
                    // Scaled range is an offset from the role, mirrored in x when facing left:
                    // range (1,0,2,1), size 2, role at (10,5) facing right gives a rect centered
                    // at (12,5).
                    Rect rect = new Rect(aiItemList[i].skillData.aiActiveRange);
                    rect.x *= roleOwner.modelManager.size;
                    rect.y *= roleOwner.modelManager.size;
                    rect.width *= roleOwner.modelManager.size;
                    rect.height *= roleOwner.modelManager.size;
                    if (!roleOwner.roleMovement.facingRight)
                    {
                        var center = rect.position;
                        center.x = (roleOwner.x - rect.x);
                        center.y = (roleOwner.y + rect.y);
                        rect.center = center;
                    }
                    else
                    {
                        rect.center = new Vector2(roleOwner.position.x, roleOwner.position.y) + rect.position;
                    }
                    Debug.DrawLine(new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMax, rect.yMax));
                    if (!rect.Contains(targetRole.position))
                    {
                        continue;
                    }
                    list.Add(aiItemList[i]);
                    totalWeight += aiItemList[i].skillData.aiWeight;
                }

                // Weights 3 and 5 give totalWeight 8; idx 4 skips the first (4 ≥ 3), drops to 1
                // and picks the second. An empty list gives idx 0 and no action.
                int idx = UnityEngine.Random.Range(0, totalWeight);
                RoleAIItem aiItem = null;
                for (int i = 0; i < list.Count; i++)
                {
                    if (idx < list[i].skillData.aiWeight)
                    {
                        aiItem = list[i];
                        break;
                    }
                    else
                    {
                        idx -= list[i].skillData.aiWeight;
                    }
                }
                if (aiItem != null)
                {
                    DoAction(aiItem);
                }
            }
        }
    }

    public void CleanTarget()
    {
        targetRole = null;
    }

    public void FindNearestTarget()
    {
        // recheckRange applies once hadFoundTarget is set, so a boss's infinite recheck range only
        // applies after its first find.
        targetRole = CombatFieldInfo.instance.GetNearestRole(roleOwner.teamType, roleOwner.position, hadFoundTarget ? recheckRange : alarmRange);
        if (targetRole != null)
        {
            hadFoundTarget = true;
            ResetTargetOffset();
            // Schedules when Update drops this target, using cleanTargetCd as the min and max
            // seconds.
            nextCleanTargetTime = Time.time + UnityEngine.Random.Range(aiData.cleanTargetCd.x, aiData.cleanTargetCd.y);
        }
    }

    public void SetTarget(CombatRole role)
    {
        targetRole = role;
        if (targetRole != null)
        {
            ResetTargetOffset();
            nextCleanTargetTime = Time.time + UnityEngine.Random.Range(aiData.cleanTargetCd.x, aiData.cleanTargetCd.y);
        }
    }

    public void ResetRecheckRange(float value)
    {
        recheckRange = value;
    }

    /// <summary>
    /// Only issues the order; cooldown and timers change when the role reports back through
    /// OnActionActived and OnActionFinished.
    /// </summary>
    public void DoAction(RoleAIItem aiItem)
    {
        roleOwner.OnGetActionOrder(aiItem.skillData.actionName);
    }

    /// <summary>
    /// Each matching skill gets its cooldown start, and adding 9999 seconds blocks repositioning
    /// and new skill picks until OnActionFinished resets them.
    /// </summary>
    public void OnActionActived(string actionName)
    {
        for (int i = 0; i < aiItemList.Count; i++)
        {
            if (aiItemList[i].skillData.actionName == actionName)
            {
                aiItemList[i].lastActiveTime = Time.time;
                targetOffset = Vector2.zero;
                nextResetPosTime = Time.time + 9999;
                nextCombatTime = Time.time + 9999;
            }
        }
    }

    /// <summary>
    /// Ends an action: rolls the next combat time, starts a stupid-delay pause and picks a new
    /// offset.
    /// </summary>
    public void OnActionFinished(string actionName)
    {
        //重新计算cd
        nextCombatTime = Time.time + UnityEngine.Random.Range(combatCDRange.x, combatCDRange.y) * aiCooldownAdjustPercent;
        // A finished "Spawn" action lets the role attack immediately instead of waiting out the
        // cooldown.
        if (actionName == "Spawn")
        {
            nextCombatTime = Time.time;
        }

        //重置僵直时间
        ResetStupidDelay();
        ResetTargetOffset();
        roleOwner.OnUpdateMoveDir(Vector2.zero);
    }

    public void ResetCombatCDRange(float min, float max)
    {
        combatCDRange = new Vector2(min, max);
        // The cooldown restarts from now, so changing the range also delays the next attack.
        nextCombatTime = Time.time + UnityEngine.Random.Range(combatCDRange.x, combatCDRange.y) * aiCooldownAdjustPercent;
    }

    /// <summary>
    /// Makes the next eligible tick able to attack with no pause.
    /// </summary>
    public void SetExecuteNextCombatTime()
    {
        nextCombatTime = Time.time;
        stupidDelay = 0;
    }

    public void OnMoveToTargetFinished()
    {
        //重置僵直时间
        ResetStupidDelay();
        ResetTargetOffset();
        roleOwner.OnUpdateMoveDir(Vector2.zero);
    }

    public void ResetStupidDelayRange(float min, float max)
    {
        stupidDelayRange = new Vector2(min, max);
        ResetStupidDelay();
    }

    public void ResetAlarmRange(float value)
    {
        alarmRange = value;
    }

    protected void ResetStupidDelay()
    {
        stupidDelay = UnityEngine.Random.Range(stupidDelayRange.x, stupidDelayRange.y) * aiCooldownAdjustPercent;
    }

    /// <summary>
    /// Does nothing without a target; otherwise rolls a combat offset when a skill may fire and a
    /// normal one otherwise, schedules the next reset from moveCd and allows movement.
    /// </summary>
    protected void ResetTargetOffset()
    {
        if (targetRole != null)
        {
            if (Time.time > nextCombatTime)
            {
                ResetTargetOffset_Combat();
                nextResetPosTime = Time.time + UnityEngine.Random.Range(aiData.moveCd.x, aiData.moveCd.y) * aiCooldownAdjustPercent;
                canMove = true;
            }
            else
            {
                ResetTargetOffset_Normal();
                nextResetPosTime = Time.time + UnityEngine.Random.Range(aiData.moveCd.x, aiData.moveCd.y) * aiCooldownAdjustPercent;
                canMove = true;
            }
        }
    }

    /// <summary>
    /// distanceNormal x and y give the base offset, and width and height the random jitter either
    /// way.
    /// </summary>
    void ResetTargetOffset_Normal()
    {
        float rangeX = UnityEngine.Random.Range(-aiData.distanceNormal.width, aiData.distanceNormal.width);
        float rangeY = UnityEngine.Random.Range(-aiData.distanceNormal.height, aiData.distanceNormal.height);
        targetOffset = new Vector2(this.aiData.distanceNormal.x + rangeX, this.aiData.distanceNormal.y + rangeY);
        //AI回旋走位
        if (targetRole.x < roleOwner.x)
        {
            // moveBackPer is a percentage: with the target on the left, x flips with that chance;
            // with it on the right, with the remaining chance.
            if (UnityEngine.Random.Range(0, 100) < aiData.moveBackPer)
            {
                targetOffset.x = -targetOffset.x;
            }
        }
        else
        {
            if (UnityEngine.Random.Range(0, 100) < (100 - aiData.moveBackPer))
            {
                targetOffset.x = -targetOffset.x;
            }
        }
    }

    /// <summary>
    /// Same as the normal offset but built from distanceCombat.
    /// </summary>
    void ResetTargetOffset_Combat()
    {
        float rangeX = UnityEngine.Random.Range(-aiData.distanceCombat.width, aiData.distanceCombat.width);
        float rangeY = UnityEngine.Random.Range(-aiData.distanceCombat.height, aiData.distanceCombat.height);
        targetOffset = new Vector2(this.aiData.distanceCombat.x + rangeX, this.aiData.distanceCombat.y + rangeY);
        //AI回旋走位
        if (targetRole.x < roleOwner.x)
        {
            if (UnityEngine.Random.Range(0, 100) < aiData.moveBackPer)
            {
                targetOffset.x = -targetOffset.x;
            }
        }
        else
        {
            if (UnityEngine.Random.Range(0, 100) < (100 - aiData.moveBackPer))
            {
                targetOffset.x = -targetOffset.x;
            }
        }
    }
}

/// <summary>
/// One skill the AI may pick, with the time of its last use for the cooldown check.
/// </summary>
[System.Serializable]
public class RoleAIItem
{
    public StaticData_SkillItem skillData;
    public float lastActiveTime;
}
