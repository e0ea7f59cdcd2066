/*
 * Shows a role's name (masked until it has been killed) and a pooled model under modelRoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RoleItem : MonoBehaviour {
	public Text roleNameText;
	public Transform modelRoot;

	private Transform model;
	public void UpdateRoleItem(StaticData_RoleItem roleData){
		RuntimeData_WorldData_KDData data = RuntimeDataManager.worldData.GetKDDataByRoleId(roleData.roleId);
		// The name stays "???" until the kill record shows at least one kill.
		if (data.killCount > 0) {
			roleNameText.text = roleData.roleName;
		} else {
			roleNameText.text = "???";
		}
		// model holds only the latest instance, so DisposeRoleItem should run before the next
		// update to return it to the pool.
		model = ObjectPool.instance.GetObjectByResPath(roleData.modelResPath[0], true);
		model.SetParent(modelRoot);
	}
	public void DisposeRoleItem() {
		ObjectPool.instance.RecycleObject(model);
	}
}
