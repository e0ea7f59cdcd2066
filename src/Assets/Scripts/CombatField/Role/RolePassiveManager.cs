/*
 * Holds the passives of one role, with one entry per passive id. AddPassiveById stacks onto an
 * existing entry or builds a new one, using the revive subclass for revive passives. Each change
 * asks the owner role to recalculate its attributes. AddPassiveAttr passes a RoleAttribute through
 * every entry, and GetUnusedRevive finds the first revive passive not yet spent.
 */
using System.Collections.Generic;
using EnumDefine;

//the passives a player carries in this run, by id with stacks.
[System.Serializable]
public class RolePassiveManager
{
    public CombatRole roleOwner;
    public List<RolePassiveItem> passiveList = new List<RolePassiveItem>();
    //passives held for a while, shown among the buffs; no passive of the tables gives one.
    public List<RolePassiveItem> tempPassiveList = new List<RolePassiveItem>();

    public void InitPassiveManager(CombatRole role)
    {
        roleOwner = role;
    }

    public void AddPassiveById(int passiveId, int stack, bool isShowHint)
    {
        for (int i = 0; i < passiveList.Count; i++)
        {
            // Finding an entry adds to its stacks, capped by the passive's max, and stops there.
            if (passiveList[i].passiveData.passiveId == passiveId)
            {
                passiveList[i].AddStack(stack);
                roleOwner.RecalculateAttr();
                return;
            }
        }
        StaticData_RolePassiveItem passiveData = StaticDataManager.passiveLib.GetPassiveById(passiveId);
        // Only revive passives get the subclass, so GetUnusedRevive can find them by type.
        RolePassiveItem passive = passiveData.passiveType == ENUM_RolePassiveType.E_Revive ? new RolePassiveItem_Revive() : new RolePassiveItem();
        passive.InitPassive(passiveData, stack);
        passiveList.Add(passive);
        roleOwner.RecalculateAttr();
    }

    public void RemoveAllPassive()
    {
        passiveList.Clear();
        tempPassiveList.Clear();
        // Clearing the lists drops any revive passive too, so the revive percent kept on the
        // attributes is zeroed with them.
        roleOwner.roleAttr.reviveHPPer = 0;
        roleOwner.RecalculateAttr();
    }

    public void AddPassiveAttr(RoleAttribute attr)
    {
        for (int i = 0; i < passiveList.Count; i++)
        {
            passiveList[i].AddPassiveAttr(attr);
        }
    }

    public RolePassiveItem_Revive GetUnusedRevive()
    {
        for (int i = 0; i < passiveList.Count; i++)
        {
            RolePassiveItem_Revive revive = passiveList[i] as RolePassiveItem_Revive;
            if (revive != null && !revive.isUsedRevive)
            {
                return revive;
            }
        }
        return null;
    }
}
