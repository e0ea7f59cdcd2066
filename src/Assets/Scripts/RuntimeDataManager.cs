/*
 * Holds every runtime data set as a static field and builds them in a fixed order. It also writes
 * the current run and main player to a JSON save file between levels, and pushes chosen saved
 * files to the player's PlayFab cloud data. The save reads CombatFieldInfo and GameStarter, so
 * both must exist when it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;

public class RuntimeDataManager {
	public static RuntimeData_CombatField combatFieldData;
	public static RuntimeData_Equipments equipData;
	public static RuntimeData_Passive passiveData;
	public static RuntimeData_ResourceItem resouceItemData;
	public static RuntimeData_Talent talentData;
	public static RuntimeData_WorldData worldData;

	//soul given back by a data fix of an old version, added to the player's soul once loaded.
	public static int addSoul = 0;

	public static void InitRuntimeData(){
		equipData = new RuntimeData_Equipments();
		equipData.InitRuntimeData_Equipments();

		passiveData = new RuntimeData_Passive();
		passiveData.InitRuntimeData_Passive();

		resouceItemData = new RuntimeData_ResourceItem();
		resouceItemData.InitRuntimeData_ResourceItem();

		// addSoul is zeroed before the talent and world data load. Any amount set during those
		// loads is added to the world soul once and then cleared.
		addSoul = 0;
		talentData = new RuntimeData_Talent();
		talentData.InitRuntimeData_Talent();

		worldData = new RuntimeData_WorldData();
		worldData.InitRuntimeData_SaveData();
		if(addSoul > 0){
			worldData.SetCurSoul(worldData.curMainPlayerSoul + addSoul, true);
			addSoul = 0;
		}

		// The combat field data is built last, after every other set exists.
		combatFieldData = new RuntimeData_CombatField();
		combatFieldData.InitRuntimeData_CombatField();
	}

	//saves the run and the main player as they are between two levels, for GameStarter.StartGame to go on from.
	public static void SaveCurrentCombatFieldData(){
		// This needs a weapon and armour equipped, since their ids are read below.
		CombatRole_Player player = CombatFieldInfo.instance.mainPlayer;
		GameStarter starter = GameStarter.instance;
		Runtime_PlayerCombatFieldData data = new Runtime_PlayerCombatFieldData();
		data.hairId = player.hairId;
		// The colour is stored as r, g and b only, so alpha is not saved.
		data.hairColor = new Vector3(player.hairColor.r, player.hairColor.g, player.hairColor.b);

		data.themeList = combatFieldData.themeList;
		data.curScenePrefixIdx = combatFieldData.curScenePrefixIdx;
		data.curLevel = combatFieldData.curLevel;
		data.curAttrPassiveCount = combatFieldData.curAttrPassiveCount;
		data.mainPlayerGetSoul = combatFieldData.mainPlayerGetSoul;
		data.isRevived = combatFieldData.isRevived;
		data.followPetId = combatFieldData.followPetId;
		// Loot items are stored only as their item ids.
		AddLootItemIds(data.okWeaponList, combatFieldData.okWeaponList);
		AddLootItemIds(data.okArmorList, combatFieldData.okArmorList);
		AddLootItemIds(data.okSkillList, combatFieldData.okSkillList);
		AddLootItemIds(data.okPassiveList, combatFieldData.okPassiveList);
		foreach(KeyValuePair<int, bool> kv in RuntimeData_CombatField.secretDic){
			// The flag is stored as 1 or 0 in y.
			data.secretList.Add(new Vec2(kv.Key, kv.Value ? 1 : 0));
		}
		data.unlockedEquipList.AddRange(combatFieldData.unlockedEquipList);
		data.unlockedPassiveList.AddRange(combatFieldData.unlockedPassiveList);
		data.kdData = combatFieldData.kdData;

		data.curWeaponId = player.equipManager.weaponData.equipId;
		data.curWeaponEnchant = player.equipManager.wpnEnchant;
		data.curArmorId = player.equipManager.armorData.equipId;
		data.curArmorEnchant = player.equipManager.armorEnchant;
		for(int i=0;i<player.passiveManager.passiveList.Count;i++){
			// Each passive is stored as an (id, stack) pair.
			data.passiveIdList.Add(new Vec2(player.passiveManager.passiveList[i].passiveData.passiveId, player.passiveManager.passiveList[i].currentStack));
		}
		foreach(KeyValuePair<int, int> kv in player.inventory.inventoryDic){
			data.curLootedResourceList.Add(new Vec2(kv.Key, kv.Value));
		}
		data.curHP = player.roleAttr.curHP;
		data.curMP = player.roleAttr.curMP;
		data.curShield = player.roleAttr.curShield;
		data.curRage = player.roleAttr.curRage;
		data.curKey = player.key;
		data.curGold = player.gold;
		data.curSoul = player.soul;
		data.curHPBottleValue = player.curHPBottle;

		data.levelIdx = starter.curlevelIdx;
		data.levelList = starter.levelList;
		data.levelTreasureList = starter.levelTreasureList;
		data.hasTreasureList = starter.hasTreasureList;
		data.foundTreasureList = starter.foundTreasureList;
		data.levelLoadingPosList = starter.levelLoadingPosList;

		if(!Directory.Exists(Config.RuntimeData_PersistentPath)){
			Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
		}
		// The file is overwritten on every save.
		File.WriteAllText(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt", JsonUtility.ToJson(data));
	}

	private static void AddLootItemIds(List<int> ids, List<StaticData_LootItem> items){
		for(int i=0;i<items.Count;i++){
			ids.Add(items[i].itemId);
		}
	}

	//sends the flagged parts of the saved data to the player's cloud save.
	public static void UpdateUserData(bool isTalent, bool isWorld, bool isEquip, bool isResource, bool isCombatField, bool isPassive){
		// Nothing is sent while no player is logged in.
		if(!PlayFabClientAPI.IsClientLoggedIn()){
			return;
		}
		UpdateUserDataRequest request = new UpdateUserDataRequest();
		request.Data = new Dictionary<string, string>();
		// The flags and file names match by index and must stay aligned. For example, isWorld
		// sends worldData.txt under the key "worldData".
		bool[] flags = new bool[]{ isTalent, isWorld, isEquip, isResource, isCombatField, isPassive };
		string[] files = new string[]{ "talentData", "worldData", "equipmentData", "resourceData", "combatFieldSaveData", "passiveData" };
		for(int i=0;i<flags.Length;i++){
			// A flagged file that does not exist is skipped.
			if(flags[i] && File.Exists(Config.RuntimeData_PersistentPath + files[i] + ".txt")){
				request.Data.Add(files[i], File.ReadAllText(Config.RuntimeData_PersistentPath + files[i] + ".txt"));
			}
		}
		// No request is made when nothing was gathered.
		if(request.Data.Count == 0){
			return;
		}
		// The call is asynchronous, and its result is only logged.
		PlayFabClientAPI.UpdateUserData(request, OnUpdateUserDataSuccess, OnUpdateUserDataFailed);
	}

	private static void OnUpdateUserDataSuccess(UpdateUserDataResult result){
		Debug.Log("[RuntimeData] cloud save updated");
	}

	private static void OnUpdateUserDataFailed(PlayFabError error){
		Debug.LogWarning("[RuntimeData] cloud save failed : " + error.GenerateErrorReport());
	}
}
