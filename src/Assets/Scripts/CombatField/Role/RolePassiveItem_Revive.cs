//brings the player back once when he falls, with this percent of his max HP for the rest of the run.
[System.Serializable]
public class RolePassiveItem_Revive : RolePassiveItem
{
    public int reviveHPPer;
    public bool isUsedRevive;

    public override void InitPassive(StaticData_RolePassiveItem data, int stack)
    {
        base.InitPassive(data, stack);
        reviveHPPer = Fun.GetInt(data.paramList[RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId)]);
        isUsedRevive = false;
    }

    public void SetIsUsed()
    {
        isUsedRevive = true;
    }
}
