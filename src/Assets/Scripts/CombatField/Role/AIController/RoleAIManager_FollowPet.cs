/*
 * Drives a pet that follows an owner role, picks up nearby loot for it and fights the nearest role
 * it finds. Each Update first refreshes the targets through FindNearestTarget_FollowPet, then acts
 * on the first that applies: deliver carried loot to followOwner, walk to targetLoot and pick it
 * up through CarryLoot, keep a skill offset around targetRole, or circle the owner. SetFollowOwner
 * must run before Update does anything, since Update returns while followOwner is null. Attack
 * selection reuses the base class's offset, cooldown and weighted-skill logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EnumDefine;

[System.Serializable]
public class RoleAIManager_FollowPet : RoleAIManager
{
    /// <summary>
    /// Role the pet follows and hands loot to; Update stops entirely while this is null or dead.
    /// </summary>
    public CombatRole followOwner;

    /// <summary>
    /// Unit-length direction chosen once in SetFollowOwner; its x is mirrored by the owner's facing
    /// to pick which side of the owner the pet circles toward.
    /// </summary>
    private Vector2 followOffset;

    /// <summary>
    /// Loot the pet is walking to; FindNearestTarget_FollowPet sets it only when it is strictly
    /// closer than targetRole, and clears targetRole when it does.
    /// </summary>
    private LootItem targetLoot;
    /// <summary>
    /// Item picked up but not yet delivered; while non-null, Update does nothing but walk back to
    /// followOwner.
    /// </summary>
    private StaticData_LootItem carryItemData;
    /// <summary>
    /// Pooled visual shown above the pet while carrying; it goes back to ObjectPool on delivery.
    /// </summary>
    private GameObject carryLootGO;

    /// <summary>
    /// Zero stupid delay and zero combat cooldown make the pet react and attack without pauses, and
    /// an alarm range of 99 widens base-class target detection.
    /// </summary>
    public void SetFollowOwner(CombatRole role)
    {
        followOwner = role;
        followOffset = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;

        ResetStupidDelayRange(0, 0);
        ResetCombatCDRange(0, 0);
        ResetAlarmRange(99);
    }

    /// <summary>
    /// Mirrors the owner's turn onto this pet's facing.
    /// </summary>
    public void OnFollowOwnerTurnFace(Vector2 faceDir)
    {
        roleOwner.roleMovement.UpdateFacing(faceDir);
    }

    /// <summary>
    /// Checks carried loot, then loot target, then combat target, then idle following; the first
    /// two branches return early, so the pet never attacks while fetching or carrying loot.
    /// </summary>
    public override void Update(float dt)
    {
        if (!isAIWorking || aiData == null || followOwner == null || followOwner.isDie)
        {
            return;
        }

        // Runs every tick, so a closer loot item can take over from the combat target at any time
        // and the reverse.
        FindNearestTarget_FollowPet();

        if (carryItemData != null)
        {
            Vector3 followPos = followOwner.transform.position;
            // Within 0.1 units counts as arrived; the same threshold is used for every movement
            // goal in this class.
            if (Vector2.Distance(followPos, roleOwner.transform.position) < 0.1f)
            {
                roleOwner.OnUpdateMoveDir(Vector2.zero);
                // Applies the item to the owner and clears carryItemData, which ends the carry
                // branch on the next tick.
                CombatFieldUtils.ActiveLootItemForRole(followOwner, carryItemData, null, null);
                carryItemData = null;
                if (carryLootGO != null)
                {
                    ObjectPool.instance.RecycleObject(carryLootGO.transform);
                    carryLootGO = null;
                }
            }
            else
            {
                roleOwner.OnUpdateMoveDir(new Vector2(followPos.x - roleOwner.x, followPos.y - roleOwner.y).normalized);
                roleOwner.roleMovement.UpdateFacing(new Vector2(followPos.x, followPos.y) - roleOwner.positionV2);
            }
            // Skips combat for this tick while carrying.
            return;
        }
        else if (targetLoot != null)
        {
            Vector3 lootPos = targetLoot.transform.position;
            if (Vector2.Distance(lootPos, roleOwner.transform.position) < 0.1f)
            {
                roleOwner.OnUpdateMoveDir(Vector2.zero);
                // CarryLoot needs targetLoot to be non-null, which this branch guarantees.
                CarryLoot();
            }
            else
            {
                roleOwner.OnUpdateMoveDir(new Vector2(lootPos.x - roleOwner.x, lootPos.y - roleOwner.y).normalized);
                roleOwner.roleMovement.UpdateFacing(new Vector2(lootPos.x, lootPos.y)-roleOwner.positionV2);
            }
            return;
        }
        else if (targetRole != null)
        {
            // Picks a fresh offset around the target once the scheduled reposition time has
            // passed.
            if (Time.time > nextResetPosTime)
            {
                ResetTargetOffset();
            }
            //保持距离
            if (canMove)
            {
                // canMove goes false on arrival and only ResetTargetOffset sets it back, so the
                // pet stops at the offset until the next reset.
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

                // An offset landing on a part of the zone that is not active is replaced at once.
                if (!CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
                {
                    ResetTargetOffset();
                }
            }
        }

        // Idle follow: the goal sits 0.7 units from the owner along the direction from the pet to
        // the owner-plus-offset point, which keeps the pet close without sitting on the mirrored
        // offset itself.
        if (targetRole == null)
        {
            Vector3 targetPos = followOwner.transform.position;
            targetPos.x += followOwner.roleMovement.facingRight ? followOffset.x : -followOffset.x;
            targetPos.y += followOffset.y;

            Vector3 moveDirPet = targetPos - roleOwner.transform.position;
            moveDirPet.z = 0;
            
            // Example: owner at (0,0) facing right, followOffset (0.6,0.8), pet at (3,0):
            // moveDirPet is (-2.4,0.8), normalized about (-0.95,0.32), so the goal is about
            // (-0.66,0.22).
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

        //等待攻击
        if (targetRole != null && Time.time > nextCombatTime && roleOwner.roleStatus.canAttack.curStatus)
        {
            // Flipping each eligible tick means skill selection runs on every other tick only.
            isCheckAction = !isCheckAction;
            if (isCheckAction)
            {
                //筛选可用技能
                List<RoleAIItem> list = new List<RoleAIItem>();
                int totalWeight = 0;
                for (int i = 0; i < aiItemList.Count; i++)
                {
                    // Skips skills still on cooldown; lastActiveTime is set by OnActionActived.
                    if (Time.time < aiItemList[i].lastActiveTime + aiItemList[i].skillData.skillCooldown)
                    {
                        continue;
                    }
                    // The active range is scaled by model size and used as an offset from the
                    // role, with x mirrored when facing left. Example: range (1,0,2,1), size 2,
                    // role at (10,5): facing right the rect is centered at (12,5) spanning x
                    // 10..14; facing left it is centered at (8,5) spanning x 6..10.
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
                    // Draws the full outline of the scaled range in the editor scene view.
                    Debug.DrawLine(new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMax, rect.yMin));
                    Debug.DrawLine(new Vector2(rect.xMax, rect.yMin), new Vector2(rect.xMax, rect.yMax));
                    Debug.DrawLine(new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMin, rect.yMax));
                    Debug.DrawLine(new Vector2(rect.xMin, rect.yMax), new Vector2(rect.xMin, rect.yMin));
                    if (!rect.Contains(targetRole.positionV2))
                    {
                        continue;
                    }
                    list.Add(aiItemList[i]);
                    totalWeight += aiItemList[i].skillData.aiWeight;
                }

                // Weighted pick: with weights 3 and 5, totalWeight is 8 and idx 4 fails the first
                // (4 ≥ 3), becomes 1 and picks the second. With no usable skill, totalWeight is 0,
                // idx is 0 and nothing is chosen.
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

    /// <summary>
    /// Refreshes targetRole and targetLoot so that at most one of them drives Update when loot is
    /// nearer than the role.
    /// </summary>
    private void FindNearestTarget_FollowPet()
    {
        Dictionary<ENUM_TeamType, int> group = new Dictionary<ENUM_TeamType, int>();
        group.Add(ENUM_TeamType.E_Neutral, 0);
        // Looks up the nearest role within 999 units, passing a team map that holds only
        // E_Neutral.
        CombatRole tagRole = CombatFieldInfo.instance.GetNearestRole(roleOwner.position, 999, group);
        // A null result leaves any existing target in place, and an unchanged result does not
        // reset the offset.
        if (tagRole != null && tagRole != targetRole)
        {
            targetRole = tagRole;
            hadFoundTarget = true;
            ResetTargetOffset();
        }
        // With no current zone, targetLoot keeps its previous value.
        if (CombatFieldInfo.instance.curZone != null)
        {
            Dictionary<ENUM_ItemType, int> filterTypeList = new Dictionary<ENUM_ItemType, int>();
            filterTypeList.Add(ENUM_ItemType.E_AttrPassive, 1);
            filterTypeList.Add(ENUM_ItemType.E_Resource, 1);
            filterTypeList.Add(ENUM_ItemType.E_Gold, 1);
            filterTypeList.Add(ENUM_ItemType.E_Soul, 1);
            filterTypeList.Add(ENUM_ItemType.E_Key, 1);
            LootItem lootTarget = CombatFieldInfo.instance.curZone.GetNearestLoot(roleOwner.position, 99, filterTypeList);
            // 999 stands in for distance when there is no target role, so any loot found within
            // the 99-unit search wins.
            float roleDis = 999;
            if (targetRole != null)
            {
                roleDis = Vector2.Distance(roleOwner.positionV2, targetRole.positionV2);
            }
            if (lootTarget != null)
            {
                float lootDis = Vector2.Distance(roleOwner.positionV2, new Vector2(lootTarget.transform.position.x, lootTarget.transform.position.y));
                // Ties go to the role; choosing loot drops targetRole, so the role branch of
                // Update is skipped.
                if (lootDis < roleDis)
                {
                    targetLoot = lootTarget;
                    targetRole = null;
                }
                else
                {
                    targetLoot = null;
                }
            }
            else
            {
                targetLoot = null;
            }
        }
    }

    /// <summary>
    /// Either applies the loot to the owner right away or starts carrying it, then disposes the
    /// loot on every client and clears targetLoot so the loot branch ends.
    /// </summary>
    public void CarryLoot()
    {
        // AttrPassive and Soul use types are applied directly with no return trip; all others are
        // carried back.
        if (targetLoot.itemData.useType == EnumDefine.ENUM_ItemUseType.E_AttrPassive ||
            targetLoot.itemData.useType == EnumDefine.ENUM_ItemUseType.E_Soul)
        {
            CombatFieldUtils.ActiveLootItemForRole(followOwner, targetLoot.itemData, null, null);
            carryItemData = null;
        }
        else
        {
            carryItemData = targetLoot.itemData;
            // Visual is loaded from the pool by resPath under "LootItem/", reskinned, then
            // parented to the pet's topPoint at zero local offset.
            carryLootGO = ObjectPool.instance.GetObjectByResPath("LootItem/" + carryItemData.resPath).gameObject;
            ActiveObject_ModelManager amm = carryLootGO.GetComponent<ActiveObject_ModelManager>();
            amm.aniController.initialSkinName = carryItemData.skinName;
            amm.aniController.Initialize();
            carryLootGO.transform.parent = roleOwner.modelManager.topPoint;
            carryLootGO.transform.localPosition = Vector3.zero;
        }
        // Dispose goes to all clients through Photon, so the loot item leaves every copy of the
        // field.
        targetLoot.photonView.RPC("Dispose", PhotonTargets.All);
        targetLoot = null;
    }
}
