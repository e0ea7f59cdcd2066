/// <summary>
/// Keeps one ability switch of a role as a basic value and a current value that can change and
/// later be restored.
/// </summary>
[System.Serializable]
public class RoleStatusItem
{
    public bool basicStatus;
    public bool curStatus;

    public RoleStatusItem(bool value)
    {
        basicStatus = value;
        curStatus = value;
    }
}

//what a role may do now; starts from the role table, states and panels switch items off for a while.
[System.Serializable]
public class RoleStatus
{
    public RoleStatusItem canMove;
    public RoleStatusItem canTurnFace;
    public RoleStatusItem canAttack;
    public RoleStatusItem canBreak;
    public RoleStatusItem canBeHit;
    public RoleStatusItem canBeHitBack;
    public RoleStatusItem canBeHitFly;
    public RoleStatusItem canBeHitBreak;
    public RoleStatusItem canTakeDamage;

    /// <summary>
    /// Every switch but canBreak starts from the role table; canBreak starts true.
    /// </summary>
    public void InitStatus(StaticData_RoleItem roleData)
    {
        canMove = new RoleStatusItem(roleData.canMove);
        canTurnFace = new RoleStatusItem(roleData.canTurnFace);
        canAttack = new RoleStatusItem(roleData.canAttack);
        canBreak = new RoleStatusItem(true);
        canBeHit = new RoleStatusItem(roleData.canBeHit);
        canBeHitBack = new RoleStatusItem(roleData.canBeHitBack);
        canBeHitFly = new RoleStatusItem(roleData.canBeHitFly);
        canBeHitBreak = new RoleStatusItem(roleData.canBeHitBreak);
        canTakeDamage = new RoleStatusItem(roleData.canTakeDamage);
    }

    /// <summary>
    /// Puts every current value back to its basic one; the items must exist, so InitStatus must run
    /// first.
    /// </summary>
    public void RestoreAllStatus()
    {
        RoleStatusItem[] all = { canMove, canTurnFace, canAttack, canBreak, canBeHit, canBeHitBack, canBeHitFly, canBeHitBreak, canTakeDamage };
        for (int i = 0; i < all.Length; i++)
        {
            all[i].curStatus = all[i].basicStatus;
        }
    }
}
