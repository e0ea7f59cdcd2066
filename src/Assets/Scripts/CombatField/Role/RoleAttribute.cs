/*
 * Holds a role's stats. Each AttributeItem keeps a basic value set by InitAttr and a current value
 * that ResetCurrent restores and AddAttr or AddAttrStr raise. HP is split into bars: curHP runs
 * within one bar of curMaxHP, and curHPCount counts the bars left. The adjust methods clamp their
 * values and fire the matching event with the new value and its maximum.
 */
using UnityEngine;
using EnumDefine;

[System.Serializable]
public class RoleAttribute
{
    public delegate void Delegate_RoleAttr_OnHPChanged(float cur, float max);
    public delegate void Delegate_RoleAttr_OnIntValueChanged(int cur, int max);
    public event Delegate_RoleAttr_OnHPChanged Event_OnHPChanged;
    public event Delegate_RoleAttr_OnIntValueChanged Event_OnHPCountChanged;
    public event Delegate_RoleAttr_OnIntValueChanged Event_OnMPChanged;
    public event Delegate_RoleAttr_OnIntValueChanged Event_OnRageChanged;

    public AttributeItem maxHP = new AttributeItem();
    public AttributeItem maxHPPer = new AttributeItem();
    public AttributeItem atkBase = new AttributeItem();
    public AttributeItem atkPer = new AttributeItem();
    public AttributeItem defBase = new AttributeItem();
    public AttributeItem defPer = new AttributeItem();
    public AttributeItem crit = new AttributeItem();
    public AttributeItem critBonus = new AttributeItem();
    public AttributeItem cooldown = new AttributeItem();
    public AttributeItem moveSpeed = new AttributeItem();

    public float curHP;
    public int curHPCount;
    public int maxHPCount;
    public int curMP;
    public int maxMP;
    public int curRage;
    //a skill's rage cost is a share of 100 (the input key turns its cost mark by cost / 100 of a round).
    public int maxRage = 100;
    public float curShield;
    //true while the role dodges (evade state): hits on it miss.
    public bool isMiss;
    //percent of the max HP left after a revive, 0 = none.
    public int reviveHPPer;

    public float curMaxHP
    {
        get
        {
            // Max HP with its percent bonus, cut to the revive share when one is set, floored and
            // at least 1. For example, 200 with +0.5 and revive 40 gives 300 · 40 / 100 = 120.
            float hp = maxHP.current * (1f + maxHPPer.current);
            if (reviveHPPer > 0)
            {
                hp = hp * reviveHPPer / 100f;
            }
            return Mathf.Max(1, Mathf.FloorToInt(hp));
        }
    }

    public void InitAttr(StaticData_RoleAttrItem attrData)
    {
        // Table values are scaled by the Config factors for HP, attack and defence. Crit and crit
        // bonus are taken as they are.
        maxHP.SetBasic(attrData.maxHP * Config.ROLE_ATTR_ADJUST_HP);
        maxHPPer.SetBasic(0);
        atkBase.SetBasic(attrData.atk * Config.ROLE_ATTR_ADJUST_ATK);
        atkPer.SetBasic(0);
        defBase.SetBasic(attrData.def * Config.ROLE_ATTR_ADJUST_DEF);
        defPer.SetBasic(0);
        crit.SetBasic(attrData.crit);
        critBonus.SetBasic(attrData.critBonus);
        cooldown.SetBasic(0);
        moveSpeed.SetBasic(100);
        maxHPCount = Mathf.Max(1, attrData.hpCount);
        curHPCount = maxHPCount;
        curHP = curMaxHP;
        curMP = maxMP;
        curRage = 0;
        curShield = 0;
        isMiss = false;
        reviveHPPer = 0;
    }

    //back to the basic values; the role adds its equipment, talents, passives and buffs again after.
    public void ResetCurrent()
    {
        // Every stat AddAttr can change is listed here. A stat left out would keep its additions
        // and stack them on each recalculation.
        AttributeItem[] all = { maxHP, maxHPPer, atkBase, atkPer, defBase, defPer, crit, critBonus, cooldown, moveSpeed };
        for (int i = 0; i < all.Length; i++)
        {
            all[i].current = all[i].basic;
        }
    }

    public void AddAttr(ENUM_CombatFieldAttrType attrType, float value)
    {
        // Attribute types not listed here are ignored.
        switch (attrType)
        {
            case ENUM_CombatFieldAttrType.E_MoveSpeed: moveSpeed.current += value; break;
            case ENUM_CombatFieldAttrType.E_MaxHPValue: maxHP.current += value; break;
            case ENUM_CombatFieldAttrType.E_MaxHPPercent: maxHPPer.current += value; break;
            case ENUM_CombatFieldAttrType.E_BaseATK: atkBase.current += value; break;
            case ENUM_CombatFieldAttrType.E_PercentATK: atkPer.current += value; break;
            case ENUM_CombatFieldAttrType.E_BaseDEF: defBase.current += value; break;
            case ENUM_CombatFieldAttrType.E_PercentDEF: defPer.current += value; break;
            case ENUM_CombatFieldAttrType.E_Crit: crit.current += value; break;
            case ENUM_CombatFieldAttrType.E_CritBonus: critBonus.current += value; break;
            case ENUM_CombatFieldAttrType.E_Cooldown: cooldown.current += value; break;
        }
    }

    //"[E_BaseATK:5][E_Crit:2]" as the buff, talent and passive tables write them, times the stack; a plain number adds nothing.
    public void AddAttrStr(string attrStr, float times)
    {
        // A part without a colon is skipped, and Enum.Parse throws on a name the enum lacks. For
        // example, [E_Crit:2] with times 3 adds 6 to crit.
        string[] attrArr = DataUtils.SplitStringToStringList(attrStr);
        for (int i = 0; i < attrArr.Length; i++)
        {
            string[] spl = attrArr[i].Split(':');
            if (spl.Length > 1)
            {
                AddAttr((ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(ENUM_CombatFieldAttrType), spl[0]), Fun.GetFloat(spl[1]) * times);
            }
        }
    }

    //a gain of max HP heals by as much; a loss only caps the HP.
    public void OnMaxHPChanged(float oldMaxHP)
    {
        // Max going from 100 to 120 with 50 HP heals to 70. Going from 120 to 100 with 110 HP caps
        // at 100. A role at 0 HP gets no heal.
        if (curMaxHP == oldMaxHP)
        {
            return;
        }
        if (curMaxHP > oldMaxHP && curHP > 0)
        {
            curHP += curMaxHP - oldMaxHP;
        }
        curHP = Mathf.Min(curHP, curMaxHP);
        if (Event_OnHPChanged != null)
        {
            Event_OnHPChanged(curHP, curMaxHP);
        }
    }

    //negative values hurt: the shield takes them first unless ignored. An empty bar with bars left starts the next one.
    public void AdjustHP(float value, bool isIgnoreShield)
    {
        // A shield of 30 against −50 absorbs 30 and leaves −20 for HP. Against −10 it absorbs all
        // of it and keeps 20.
        if (value < 0 && !isIgnoreShield && curShield > 0)
        {
            float absorb = Mathf.Min(curShield, -value);
            curShield -= absorb;
            value += absorb;
        }
        curHP = Mathf.Clamp(curHP + value, 0, curMaxHP);
        // At 0 HP with more than one bar left, a bar is spent and HP refills to full. Damage
        // beyond the bar is not carried into the next one.
        if (curHP <= 0 && curHPCount > 1)
        {
            AdjustHPCount(-1);
            curHP = curMaxHP;
        }
        if (Event_OnHPChanged != null)
        {
            Event_OnHPChanged(curHP, curMaxHP);
        }
    }

    public void AdjustHPCount(int value)
    {
        // The event fires even when clamping leaves the count unchanged.
        curHPCount = Mathf.Clamp(curHPCount + value, 0, maxHPCount);
        if (Event_OnHPCountChanged != null)
        {
            Event_OnHPCountChanged(curHPCount, maxHPCount);
        }
    }

    public void AdjustMP(int value)
    {
        // maxMP starts at 0 and InitAttr does not set it, so MP stays at 0 until maxMP is raised.
        curMP = Mathf.Clamp(curMP + value, 0, maxMP);
        if (Event_OnMPChanged != null)
        {
            Event_OnMPChanged(curMP, maxMP);
        }
    }

    public void SetCurShield(float value)
    {
        // A negative shield becomes 0. No event fires for shield changes.
        curShield = Mathf.Max(0, value);
    }

    public void SetCurRage(int value)
    {
        // Rage is floored at 0 but not capped at maxRage here.
        curRage = Mathf.Max(0, value);
        if (Event_OnRageChanged != null)
        {
            Event_OnRageChanged(curRage, maxRage);
        }
    }
}
