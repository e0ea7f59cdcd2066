/*
 * Base of the objects a role can use in a combat zone. InitObject can also be called over the
 * network as an RPC. It fills a default name key, hands the object to its model manager and
 * registers it with the field, adding its body as a blocker if it is one. OnDispose takes that
 * blocker back out, so the two calls pair up.
 */
using UnityEngine;

public class ActiveObject_Base : Photon.MonoBehaviour {
	public enum Enum_ActiveObjectType {
		E_Normal,
		E_LootItem,
		E_SingleItem,
	}

	public enum Enum_ActiveActionType {
		E_BtnClick,
		E_Collision,
	}

	public string activeObjName;
	public string activeSound;
	public Enum_ActiveObjectType objType;
	public Enum_ActiveActionType actionType;
	public ActiveObject_ModelManager modelManager;
	public bool isActive;

	[PunRPC]
	public virtual void InitObject(){
		if (string.IsNullOrEmpty (activeObjName)) {
			activeObjName = "aoName_" + GetType ().Name.Replace ("ActiveObject_", "");	// the language key the prefabs name
		}
		modelManager.SetOwner (this);
		CombatFieldInfo.instance.AddActiveObject (this);
		if (modelManager.isBlocker) {
			CombatFieldInfo.instance.AddBlocker (modelManager.bodySize);
		}
	}

	public void SetActive(bool value){
		isActive = value;
	}

	public virtual void OnRoleActive(CombatRole role){
		if (!string.IsNullOrEmpty (activeSound)) {
			SoundCue.PlayPrefabAndDestroy (activeSound);
		}
	}

	// the zone is left: the object goes with it
	public virtual void OnDispose(){
		if (modelManager.isBlocker) {
			CombatFieldInfo.instance.RemoveBlocker (modelManager.bodySize);
		}
	}
}
