/// <summary>
/// Holds one passive a role carries with its stack count, capped at passiveMaxStack on creation and
/// on every later add. Its attributes come from the record's param string for the player's current
/// upgrade level, applied once per stack.
/// </summary>
[System.Serializable]
public class RolePassiveItem
{
    public StaticData_RolePassiveItem passiveData;
    public int currentStack;

    public virtual void InitPassive(StaticData_RolePassiveItem data, int stack)
    {
        passiveData = data;
        currentStack = UnityEngine.Mathf.Min(stack, data.passiveMaxStack);
    }

    public void AddStack(int stack)
    {
        currentStack = UnityEngine.Mathf.Min(currentStack + stack, passiveData.passiveMaxStack);
    }

    //the attributes of the passive at its upgrade level, times its stacks.
    public virtual void AddPassiveAttr(RoleAttribute attr)
    {
        attr.AddAttrStr(passiveData.paramList[RuntimeDataManager.passiveData.GetPassiveLevel(passiveData.passiveId)], currentStack);
    }
}
