/*
 * A pooled projectile. Spawn takes an instance from the object pool by the data's resource path,
 * and Launch copies the shooter's team, attack and crit bonus into it and fixes its start and end
 * points. Each frame Update moves it along the line between those points, lifted into an arc. It
 * hits each living role of another team within reach in the current zone, each role at most once
 * per launch. Hits go through the damage calculator and may add a buff. The flight ends when its
 * time is up or, if isHitEnd is set, on the first hit; Dispose returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

//flies from its shooter to a target point in its duration (arcing by its height) and hits the roles of other teams of the zone it passes.
public class BaseProjectile : MonoBehaviour
{
    const float HIT_RANGE = 0.5f;

    public Spine.Unity.SkeletonAnimation aniController;
    public ENUM_TeamType teamType;
    public float baseATK;
    public float critBonus;
    public StaticData_ProjectileItem projData;

    CombatRole shooter;
    float skillAdjust;
    bool isCrit;
    bool isFlying;
    float startTime;
    Vector2 startPos;
    Vector2 endPos;
    List<CombatRole> hitRoleList = new List<CombatRole>();

    public static void Spawn(StaticData_ProjectileItem data, CombatRole owner, float adjust, bool crit, Vector2 targetPos)
    {
        ObjectPool.instance.GetObjectByResPath(data.resPath).GetComponent<BaseProjectile>().Launch(data, owner, adjust, crit, targetPos);
    }

    void Launch(StaticData_ProjectileItem data, CombatRole owner, float adjust, bool crit, Vector2 targetPos)
    {
        projData = data;
        shooter = owner;
        teamType = owner.teamType;
        baseATK = owner.atk;
        critBonus = owner.roleAttr.critBonus.current;
        skillAdjust = adjust;
        isCrit = crit;
        hitRoleList.Clear();
        float face = owner.roleMovement.facingRight ? 1 : -1;
        Vector2 offset = data.startOffset + new Vector2(Random.Range(-data.startOffsetRand.x, data.startOffsetRand.x), Random.Range(-data.startOffsetRand.y, data.startOffsetRand.y));
        // The start offset is mirrored by facing and scaled by the shooter's model size. The end
        // offset is mirrored but not scaled.
        startPos = owner.positionV2 + new Vector2(offset.x * face, offset.y) * owner.modelManager.size;
        offset = data.targetOffset + new Vector2(Random.Range(-data.targetOffsetRand.x, data.targetOffsetRand.x), Random.Range(-data.targetOffsetRand.y, data.targetOffsetRand.y));
        endPos = targetPos + new Vector2(offset.x * face, offset.y);
        startTime = Time.time;
        transform.position = startPos;
        transform.localScale = new Vector3(face, 1, 1);
        aniController.state.SetAnimation(0, data.animName[1], data.isFlyLoop);
        isFlying = true;
    }

    void Update()
    {
        if (!isFlying)
        {
            return;
        }
        // t runs from 0 to 1 over the duration. The arc term 4·t·(1−t) is 0 at both ends and 1 at
        // t = 0.5, so a height of 2 lifts the midpoint by exactly 2.
        float t = Mathf.Clamp01((Time.time - startTime) / projData.duration);
        Vector2 pos = Vector2.Lerp(startPos, endPos, t);
        pos.y += projData.height * 4f * t * (1f - t);
        transform.position = new Vector3(pos.x, pos.y, pos.y);
        List<CombatRole> roles = CombatFieldInfo.instance.curZone.roleList;
        // Walks the list backwards and stops as soon as a hit disposes the projectile, which
        // clears isFlying.
        for (int i = roles.Count - 1; i >= 0 && isFlying; i--)
        {
            if (roles[i] != null && !roles[i].isDie && roles[i].teamType != teamType && !hitRoleList.Contains(roles[i])
                && Vector2.Distance(roles[i].positionV2, pos) <= HIT_RANGE * roles[i].modelManager.size)
            {
                HitRole(roles[i]);
            }
        }
        // Skipped if a hit already disposed it. Without isRemoveAtEnd it stays where it landed, no
        // longer moving or hitting.
        if (isFlying && t >= 1f)
        {
            isFlying = false;
            if (projData.isRemoveAtEnd)
            {
                Dispose();
            }
        }
    }

    void HitRole(CombatRole role)
    {
        hitRoleList.Add(role);
        DMGResult result = DamageCalculator.CalculateDMG(this, role, skillAdjust, isCrit);
        // The damage is negated because TakeDamage takes a change of HP. The knock direction is
        // the straight start-to-end direction, not the arc.
        role.TakeDamage(-result.damageValue, result.hitType, result.damageType, (endPos - startPos).normalized, false, false);
        // A buff id in param1 is added only when the hit did not miss.
        if (result.hitType != DMGResult.Enum_DMG_HitType.E_Miss && Fun.GetInt(projData.param1) > 0)
        {
            role.buffManager.AddBuff(Fun.GetInt(projData.param1));
        }
        DamageCalculator.RecycleDamageResult(result);
        shooter.OnHitRole(role);
        if (projData.isHitEnd)
        {
            Dispose();
        }
    }

    public void Dispose()
    {
        isFlying = false;
        ObjectPool.instance.RecycleObject(transform);
    }
}
