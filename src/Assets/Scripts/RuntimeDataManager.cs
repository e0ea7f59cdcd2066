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
		passiveData.InitRuntimeData_Equipments();

		resouceItemData = new RuntimeData_ResourceItem();
		resouceItemData.InitRuntimeData_ResourceItem();

		addSoul = 0;
		talentData = new RuntimeData_Talent();
		talentData.InitRuntimeData_Talent();

		worldData = new RuntimeData_WorldData();
		worldData.InitRuntimeData_SaveData();
		if(addSoul > 0){
			worldData.SetCurSoul(worldData.curMainPlayerSoul + addSoul, true);
			addSoul = 0;
		}

		combatFieldData = new RuntimeData_CombatField();
		combatFieldData.InitRuntimeData_CombatField();
	}

	//sends the flagged parts of the saved data to the player's cloud save.
	public static void UpdateUserData(bool isTalent, bool isWorld, bool isEquip, bool isResource, bool isCombatField, bool isPassive){
		if(!PlayFabClientAPI.IsClientLoggedIn()){
			return;
		}
		UpdateUserDataRequest request = new UpdateUserDataRequest();
		request.Data = new Dictionary<string, string>();
		bool[] flags = new bool[]{ isTalent, isWorld, isEquip, isResource, isCombatField, isPassive };
		string[] files = new string[]{ "talentData", "worldData", "equipmentData", "resourceData", "combatFieldSaveData", "passiveData" };
		for(int i=0;i<flags.Length;i++){
			if(flags[i] && File.Exists(Config.RuntimeData_PersistentPath + files[i] + ".txt")){
				request.Data.Add(files[i], File.ReadAllText(Config.RuntimeData_PersistentPath + files[i] + ".txt"));
			}
		}
		if(request.Data.Count == 0){
			return;
		}
		PlayFabClientAPI.UpdateUserData(request, OnUpdateUserDataSuccess, OnUpdateUserDataFailed);
	}

	private static void OnUpdateUserDataSuccess(UpdateUserDataResult result){
		Debug.Log("[RuntimeData] cloud save updated");
	}

	private static void OnUpdateUserDataFailed(PlayFabError error){
		Debug.LogWarning("[RuntimeData] cloud save failed : " + error.GenerateErrorReport());
	}
}
