/*
 * One monster library entry showing a role's name, level, kill count and death count from world
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MonsterLib_Item : MonoBehaviour {
    public Text roleNameText;
    public Text roleLevelText;
    public Text killCountText;
    public Text bekilledCountText;

    [HideInInspector] public int initx;
    [HideInInspector] public bool isUsing;

    public void Init_MonsterLibItem_ByItemData(StaticData_RoleItem roleData) {
        isUsing = true;
        //no record until the role was met
        RuntimeData_WorldData_KDData kdData = RuntimeDataManager.worldData.GetKDDataByRoleId(roleData.roleId);
        // A missing record is replaced by a default one, so the texts show its default values.
        if (kdData == null) {
            kdData = new RuntimeData_WorldData_KDData();
        }
        // The name stays "???" until the role has been killed at least once.
        roleNameText.text = kdData.killCount > 0 ? roleData.roleName : "???";
        // The level is stored 0-based and shown 1-based.
        roleLevelText.text = "Lv." + (kdData.roleLevel + 1);
        killCountText.text = "" + kdData.killCount;
        bekilledCountText.text = "" + kdData.bekilledCount;
    }
}
