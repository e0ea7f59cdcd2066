/*
 * Keeps the buffs active on one role, one entry per buff record, each with a stack count and an
 * expiry time. AddBuff looks the buff up in the buff library and reuses its entry or creates one.
 * It raises the stack up to the cap and restarts the timer. UpdateBuff drops entries whose time
 * has passed. Every add or removal asks the owner role to recalculate its attributes, and
 * AddBuffAttr feeds attribute-changing buffs into a RoleAttribute. InitBuffManager must set the
 * owner first.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

//the buffs on a role: each lasts its duration from the last time it was taken and stacks up to its max.
[System.Serializable]
public class RoleBuffManager
{
    public CombatRole roleOwner;
    public List<RoleBuffItem> buffList = new List<RoleBuffItem>();

    public void InitBuffManager(CombatRole role)
    {
        roleOwner = role;
    }

    public void AddBuff(int buffId)
    {
        StaticData_BuffItem buffData = StaticDataManager.buffLib.GetBuffById(buffId);
        RoleBuffItem buff = null;
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i].buffData == buffData)
            {
                buff = buffList[i];
            }
        }
        if (buff == null)
        {
            buff = new RoleBuffItem();
            buff.buffData = buffData;
            buffList.Add(buff);
            // The effect is attached only when the entry is created, so restacking adds no second
            // copy; RemoveBuffAt detaches one copy.
            if (!string.IsNullOrEmpty(buffData.effectResPath))
            {
                roleOwner.modelManager.AddEffect(buffData.effectSlotType, buffData.effectResPath);
            }
        }
        // A new entry starts at 0, so its first add gives 1; with a max stack of 3, adds give 1,
        // 2, 3 and a fourth stays at 3.
        buff.currentStack = Mathf.Min(buff.currentStack + 1, buffData.buffMaxStack);
        // buffDuration is in milliseconds: 5000 ends the buff five seconds of game time from now,
        // and each add restarts that window.
        buff.endTime = Time.time + buffData.buffDuration / 1000f;
        if (!string.IsNullOrEmpty(buffData.sfxResPath))
        {
            SoundCue.PlayPrefabAndDestroy(buffData.sfxResPath);
        }
        roleOwner.RecalculateAttr();
    }

    public void UpdateBuff()
    {
        // Walking backwards lets RemoveBuffAt delete by index without skipping the next entry.
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            if (Time.time >= buffList[i].endTime)
            {
                RemoveBuffAt(i);
                roleOwner.RecalculateAttr();
            }
        }
    }

    public void RemoveAllBuff()
    {
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            RemoveBuffAt(i);
        }
        roleOwner.RecalculateAttr();
    }

    void RemoveBuffAt(int idx)
    {
        if (!string.IsNullOrEmpty(buffList[idx].buffData.effectResPath))
        {
            roleOwner.modelManager.RemoveEffect(buffList[idx].buffData.effectResPath, false);
        }
        buffList.RemoveAt(idx);
    }

    public void AddBuffAttr(RoleAttribute attr)
    {
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i].buffData.buffType == ENUM_CombatFieldBuffType.E_AttrChange)
            {
                attr.AddAttrStr(buffList[i].buffData.param1, buffList[i].currentStack);
            }
        }
    }
}
