/*
 * Shared combat helpers: a point test against an oriented box, creating roles over the network and
 * handling their deaths, spawning follow pets, and spawning and applying loot. A role made by
 * CreateCombatRole carries its scene loot into its death handler. There, only the master client
 * rolls table loot and resources and passes them to SpawnLootsAtPos. ActiveLootItemForRole applies
 * a picked item to the role, mostly through RPCs to every client. For equipment it first drops the
 * piece being replaced through DropEquipment.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

public class CombatFieldUtils {

	/// <summary>
	/// Projects the offset onto both box axes and compares it with the half extents plus margin, so
	/// margin widens every side. With extents (2,1) and margin 0.5, a point 2.4 along Axis0 and 0
	/// along Axis1 is inside.
	/// </summary>
	public static bool IsPointInBox(Dest.Math.Box2 box, Vector2 p, float margin = 0){
		Vector2 d = p - box.Center;
		return Mathf.Abs (Vector2.Dot (d, box.Axis0)) <= box.Extents.x + margin && Mathf.Abs (Vector2.Dot (d, box.Axis1)) <= box.Extents.y + margin;
	}

	#region Role
	public static CombatRole CreateCombatRole(int roleId, int aiId, int attrId, int missionId, Vector2 pos, ENUM_TeamType teamType, Vector2[] lootList){
		StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById (roleId);
		if (roleData == null) {
			return null;
		}
		// z is set to y, the same draw order RoleMovement.SetPosition keeps; the first model path
		// is the prefab spawned.
		GameObject go = PhotonNetwork.Instantiate (roleData.modelResPath [0], new Vector3 (pos.x, pos.y, pos.y), Quaternion.identity, 0);
		CombatRole role = go.GetComponent<CombatRole> ();
		role.InitRole (roleId, aiId, attrId, teamType, missionId);
		// The handler captures lootList, so the role's scene loot drops when it dies.
		role.Event_OnDie += (r, hitDir) => OnRoleDie (r, lootList);
		return role;
	}

	// the master drops what the role carries: its scene loot, its loot weight and, by chance, its resources
	static void OnRoleDie(CombatRole role, Vector2[] lootList){
		// Every client removes the role; only the master goes on to spawn loot, so drops happen
		// once.
		CombatFieldInfo.instance.RemoveRole (role);
		if (!PhotonNetwork.isMasterClient) {
			return;
		}
		List<Vector2> loots = new List<Vector2> (lootList);
		StaticData_LootWeightItem lootWeight = StaticDataManager.lootWeightLib.GetLootWeightItemById (role.roleData.lootId);
		if (lootWeight != null) {
			loots.AddRange (StaticDataManager.lootItemLib.GetRandomItems (lootWeight.staticStr, lootWeight.randStr, lootWeight.GetLootValue (), lootWeight.adjustLootLevel));
		}
		// resourceValue is a percent chance: Random.Range(0, 100) gives 0 to 99, so 30 drops on 30
		// rolls in 100, 0 never and 100 always.
		if (Random.Range (0, 100) < role.roleData.resourceValue) {
			foreach (Vec2 res in role.roleData.resourceLootList) {
				loots.Add (new Vector2 (res.x, res.y));
			}
		}
		SpawnLootsAtPos (loots, role.positionV2);
		// a boss, or the zone's last enemy, leaves a chest
		if (role.teamType == ENUM_TeamType.E_Enemy && (role.isBoss || !CombatFieldInfo.instance.curZone.roleList.Exists (r => r.teamType == ENUM_TeamType.E_Enemy))) {
			MultiPlay_Logic.instance.SpawnChest (role.isBoss, role.positionV2);
		}
	}

	public static void SpawnFollowPetForRole(int petId, CombatRole_Player player){
		StaticData_FollowPetItem petData = StaticDataManager.followpetLib.GetFollowPetDataById (petId);
		// The pet joins the player's team and mission, spawns at the player and carries no scene
		// loot.
		CombatRole pet = CreateCombatRole (petData.roleId, petData.aiId, petData.attrId, player.missionId, player.positionV2, player.teamType, new Vector2[0]);
		RoleAIManager_FollowPet ai = new RoleAIManager_FollowPet ();
		// The follow AI replaces the role's aiManager after creation, then is tied to its owner
		// and switched on.
		pet.aiManager = ai;
		ai.InitAiManager (pet, StaticDataManager.roleAILib.GetRoleAIItemById (petData.aiId));
		ai.SetFollowOwner (player);
		ai.isAIWorking = true;
		pet.transform.parent = player.transform.parent;
		player.petList.Add (pet);
		player.followPetId = petId;
		// The pet id is stored both on the player and in the run's data.
		RuntimeDataManager.combatFieldData.followPetId = petId;
		CombatFieldInfo.instance.AddRole (pet);
	}
	#endregion

	#region Loot
	public static void SpawnLootsAtPos(List<Vector2> lootList, Vector2 pos){
		// An empty list spawns no helper object.
		if (lootList.Count == 0) {
			return;
		}
		GameObject go = new GameObject ("SpawnLootHelper");
		go.transform.position = new Vector3 (pos.x, pos.y, pos.y);
		// A helper object at the position takes over the list.
		go.AddComponent<SpawnLootHelper> ().loots.AddRange (lootList);
	}

	// what picking an item does to the role; param1/param2 carry an equipment's enchant and last skill time
	public static void ActiveLootItemForRole(CombatRole role, StaticData_LootItem itemData, string param1, string param2){
		CombatRole_Player player = role as CombatRole_Player;
		// param1's first colon-separated part is the amount or id for every type; for passives the
		// second part is the stack count.
		int value = Fun.GetInt (itemData.param1.Split (':') [0]);
		switch (itemData.itemType) {
		case ENUM_ItemType.E_Gold:
			// Gold, soul and key changes go by RPC to every client.
			role.photonView.RPC ("AdjustGoldNetwork", PhotonTargets.All, value);
			break;
		case ENUM_ItemType.E_Soul:
			role.photonView.RPC ("AdjustSoulNetwork", PhotonTargets.All, value);
			break;
		case ENUM_ItemType.E_Key:
			role.photonView.RPC ("AdjustKeyNetwork", PhotonTargets.All, value);
			break;
		case ENUM_ItemType.E_FoodPick:
		case ENUM_ItemType.E_FoodUnpick:
			role.roleAttr.AdjustHP (value, true);
			break;
		case ENUM_ItemType.E_BottleFood:
			// player is null for a role that is not a player, so the bottle, passive, equipment
			// and resource cases need a player role.
			player.OnSetHPBottle (player.curHPBottle + value);
			break;
		case ENUM_ItemType.E_Buff:
			role.buffManager.AddBuff (value);
			break;
		case ENUM_ItemType.E_AttrPassive:
		case ENUM_ItemType.E_Passive:
			// The last argument is true only for E_AttrPassive.
			player.passiveManager.AddPassiveById (value, Fun.GetInt (itemData.param1.Split (':') [1]), itemData.itemType == ENUM_ItemType.E_AttrPassive);
			break;
		case ENUM_ItemType.E_EquipWPN:
			// The old weapon is dropped before the RPC equips the new one, because DropEquipment
			// reads the equipManager's current pieces.
			DropEquipment (player, role.equipManager.weaponData, role.equipManager.wpnLevel, role.equipManager.wpnEnchant);
			role.photonView.RPC ("OnEquipWpnNetwork", PhotonTargets.All, value, param1, Fun.GetFloat (param2));
			break;
		case ENUM_ItemType.E_EquipArmor:
			DropEquipment (player, role.equipManager.armorData, role.equipManager.armorLevel, role.equipManager.armorEnchant);
			role.photonView.RPC ("OnEquipArmorNetwork", PhotonTargets.All, value, param1, Fun.GetFloat (param2));
			break;
		case ENUM_ItemType.E_EquipSkill:
			role.AddNewSkill (value, Fun.GetFloat (param2));
			break;
		case ENUM_ItemType.E_Resource:
			player.inventory.AddItem (itemData.itemId, 1);
			break;
		case ENUM_ItemType.E_Action:
			role.OnGetActionOrder (itemData.activeItemStr);
			break;
		}
		if (!string.IsNullOrEmpty (itemData.useAnim)) {
			role.roleStateMachine.ExecuteAnyAnimActionState (itemData.useAnim);
		}
		// Gold and soul pick-ups show no hint.
		if (itemData.itemType != ENUM_ItemType.E_Gold && itemData.itemType != ENUM_ItemType.E_Soul) {
			UIManager.instance.combatfieldPanel.ShowLootHint (role, itemData);
		}
		RuntimeDataManager.combatFieldData.ReleaseLootItemSecret (itemData.itemId);
	}

	// the equipment taken off lies where the player stands, its skill's cooldown kept
	static void DropEquipment(CombatRole_Player player, StaticData_EquipItem equipData, int level, string enchant){
		if (equipData == null) {
			return;
		}
		float lastSkillTime = 0;
		// The level indexes skillDataList as in RoleEquipManager; the matching action's
		// lastSkillTime travels with the drop so the skill's cooldown carries over.
		StaticData_SkillItem skillData = equipData.skillDataList [level];
		// The loop does not stop at a match, so if several actions share the name, the last one's
		// time is kept.
		foreach (State_Action action in player.roleStateMachine.actionStates) {
			if (skillData != null && action.actionName == skillData.actionName) {
				lastSkillTime = action.lastSkillTime;
			}
		}
		// Only the master client spawns the dropped piece.
		MultiPlay_Logic.instance.photonView.RPC ("OnSpawnLootEquipment", PhotonTargets.MasterClient, equipData.equipId, player.position, enchant, lastSkillTime);
	}
	#endregion
}
