//the animation names a role plays; monsters use these, a player takes those of its weapon type.
[System.Serializable]
public class RoleAniManager
{
    public string animIdle = "Idle";
    public string animRun = "Run";
    public string animEvade = "Evade";
    public string animJump = "Jump";
    public string animAlarm = "Alarm";
    public string[] animHitList = { "Hit" };
    public string animHitBack = "HitBack";
    public string animHitFly = "HitFly";
    public string animHitFlyLand = "HitFly_Land";
    public string animStandUp = "StandUp";
    public string animUseItem = "UseItem";
    public string animBlockIdle = "Block_Idle";
    public string[] animBlockHitList = { "Block_Hit" };
    public string animBlockFinish = "Block_Finish";
    public string animDie = "Die";
    public string animDieDisappear = "Die_Disappear";
    public string animRevive = "Revive";

    /// <summary>
    /// Copies every name from the weapon's animation row. The block names are replaced only when
    /// the row has a block hit list.
    /// </summary>
    public void SetWeaponAnim(StaticData_WeaponAnimItem wpnAnim)
    {
        animIdle = wpnAnim.idle;
        animRun = wpnAnim.run;
        animEvade = wpnAnim.evade;
        animJump = wpnAnim.jump;
        // The list arrays are assigned by reference, so the role shares them with the weapon row.
        animHitList = wpnAnim.hitList;
        animHitBack = wpnAnim.hitback;
        animHitFly = wpnAnim.hitfly;
        animHitFlyLand = wpnAnim.hitflyLand;
        animStandUp = wpnAnim.standup;
        animUseItem = wpnAnim.useitem;
        // A row without block hits keeps the previous block names, which may be another weapon's
        // if SetWeaponAnim ran before.
        if (wpnAnim.blockHitList != null)
        {
            animBlockIdle = wpnAnim.blockIdle;
            animBlockHitList = wpnAnim.blockHitList;
            animBlockFinish = wpnAnim.blockFinish;
        }
        animDie = wpnAnim.die;
        animDieDisappear = wpnAnim.diedisappear;
        animRevive = wpnAnim.revive;
    }
}
