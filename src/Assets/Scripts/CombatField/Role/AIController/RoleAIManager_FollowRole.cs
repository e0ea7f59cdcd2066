/*
 * Runs a summoned role that fights the nearest role in range, otherwise keeps 0.7 units from its
 * owner, and optionally removes itself after a set lifetime. SetFollowOwner wires the owner and a
 * death handler, SetLife arms the lifetime timer, and StartFollowPetAI switches the AI on. Update
 * reuses the base class's offset, cooldown and weighted-skill logic and adds the follow and
 * lifetime steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoleAIManager_FollowRole : RoleAIManager
{
    public CombatRole followOwner;

    /// <summary>
    /// Lifetime in seconds; zero or less disables the expiry check in Update.
    /// </summary>
    public float life;
    /// <summary>
    /// Time.time at which the lifetime ends, set by SetLife.
    /// </summary>
    private float deadTime;

    public void SetFollowOwner(CombatRole role)
    {
        followOwner = role;
        // Subscribed here and removed in OnRoleDie, so calling SetFollowOwner twice before death
        // would add the handler twice.
        roleOwner.Event_OnDie += OnRoleDie;
        ResetStupidDelayRange(0, 0);
        ResetCombatCDRange(0, 0);
        ResetAlarmRange(99);
    }

    /// <summary>
    /// Example: Time.time 12 and value 5 give deadTime 17.
    /// </summary>
    public void SetLife(float value)
    {
        life = value;
        deadTime = Time.time + life;
    }

    /// <summary>
    /// Turns the AI on with no stupid delay and the combat cooldown already expired, so the first
    /// target found can be attacked on the next eligible tick.
    /// </summary>
    public void StartFollowPetAI()
    {
        stupidDelay = 0;
        nextCombatTime = Time.time;
        ResetStupidDelayRange(0, 0);
        isAIWorking = true;
    }

    public void DiposePetAI()
    {
        followOwner = null;
    }

    /// <summary>
    /// On the role's own death the handler detaches itself and drops the owner, which disables the
    /// follow step.
    /// </summary>
    void OnRoleDie(CombatRole role, Vector2 hitDir)
    {
        roleOwner.Event_OnDie -= OnRoleDie;
        DiposePetAI();
    }

    public override void Update(float dt)
    {
        // Unlike FollowPet, this runs even without an owner; only the role's own death or missing
        // AI data stops it.
        if (!isAIWorking || aiData == null || roleOwner.isDie)
        {
            return;
        }

        // Counts the pause down and skips the tick until it is spent.
        if (stupidDelay > 0)
        {
            stupidDelay -= dt;
            return;
        }

        // A held target is never dropped here; FindNearestTarget only runs while there is none.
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
        }

        // Follow step keeps the current bearing from the owner and fixes the distance at 0.7:
        // owner at (0,0) and role at (3,4) give direction (0.6,0.8) and goal (0.42,0.56).
        if (targetRole == null && roleOwner != null && followOwner != null)
        {
            Vector3 moveDirPet = roleOwner.transform.position - followOwner.transform.position;
            moveDirPet.z = 0;
            targetPos = followOwner.transform.position + moveDirPet.normalized * 0.7f;
            if (Vector2.Distance(targetPos, roleOwner.transform.position) < 0.1f)
            {
                roleOwner.OnUpdateMoveDir(Vector2.zero);
            }
            else
            {
                roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
            }
        }

        // Expiry waits until the combat cooldown has passed as well as deadTime, so it does not
        // fire in the middle of a running action.
        if (Time.time > nextCombatTime && life > 0 && Time.time > deadTime)
        {
            // Passes the negated value of curMaxHP plus one and returns, skipping the attack step
            // on that tick.
            roleOwner.TakeDamage(-roleOwner.roleAttr.curMaxHP - 1, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, true, true);
            return;
        }

        //等待攻击
        if (targetRole != null && Time.time > nextCombatTime && roleOwner.roleStatus.canAttack.curStatus)
        {
            // Selection runs every other eligible tick; weights and ranges work as in the base
            // Update.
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
}
