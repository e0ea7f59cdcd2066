/*
 * Holds one shared instance of every static data table in static fields and collects them, in a
 * fixed order, into gameDataList. InitLanguage builds and loads the language table straight away.
 * InitStaticData only constructs the other tables and registers them; none of their InitGameData
 * calls happen here. InitLanguage must run before InitStaticData, because the list's first entry
 * is whatever languageLib holds at that moment, and every localized name getter in the tables
 * reads languageLib.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticDataManager{

	public static StaticData_Language languageLib;
	public static StaticData_WeaponAnimLib weaponAnimLib;
	public static StaticData_LootItemLib lootItemLib;
	public static StaticData_LootWeightLib lootWeightLib;
	public static StaticData_RoleAIActionItemLib roleAIActionItemLib;
	public static StaticData_RoleAILib roleAILib;
	public static StaticData_RoleLib roleLib;
	public static StaticData_RoleAttrLib roleAttrLib;
	public static StaticData_BuffLib buffLib;
	public static StaticData_RolePassiveLib passiveLib;
	public static StaticData_SkillLib skillLib;
	public static StaticData_EquipmentLib equipmentLib;
	public static StaticData_EquipmentEnchantLib equipmentEnchantLib;
	public static StaticData_ProjectileLib projectileLib;
	public static StaticData_HairStyleLib hairStyleLib;
	public static StaticData_TalentLib talentLib;
	public static StaticData_TalentMap talentMapLib;
	public static StaticData_SceneLib sceneLib;
	public static StaticData_FollowPetLib followpetLib;
	public static StaticData_StoreProductLib storeProductLib;
	/// <summary>
	/// Every table in registration order, language first; each entry is also reachable through its
	/// own static field.
	/// </summary>
	public static List<GameData> gameDataList;
	
	/// <summary>
	/// Loaded ahead of everything else so localized text is available before the other tables
	/// exist.
	/// </summary>
	public static void InitLanguage()
	{
		Debug.Log("Init Language");
		languageLib = new StaticData_Language();
		languageLib.InitGameData();
	}
	
	public static void InitStaticData()
	{
		gameDataList = new List<GameData>();
		
		gameDataList.Add(languageLib);
		
		weaponAnimLib = new StaticData_WeaponAnimLib();
		gameDataList.Add(weaponAnimLib);
		
		lootItemLib = new StaticData_LootItemLib();
		gameDataList.Add(lootItemLib);
		
		lootWeightLib = new StaticData_LootWeightLib();
		gameDataList.Add(lootWeightLib);
		
		// Registered before equipmentLib, whose InitGameData resolves each equipment skill through
		// skillLib, so skills have to be loaded first.
		skillLib = new StaticData_SkillLib();
		gameDataList.Add(skillLib);

		roleAIActionItemLib = new StaticData_RoleAIActionItemLib();
		gameDataList.Add(roleAIActionItemLib);

		roleAILib = new StaticData_RoleAILib();
		gameDataList.Add(roleAILib);
		
		roleLib = new StaticData_RoleLib();
		gameDataList.Add(roleLib);
		
		roleAttrLib = new StaticData_RoleAttrLib();
		gameDataList.Add(roleAttrLib);

		buffLib = new StaticData_BuffLib();
		gameDataList.Add(buffLib);
		
		passiveLib = new StaticData_RolePassiveLib();
		gameDataList.Add(passiveLib);
		
		equipmentLib = new StaticData_EquipmentLib();
		gameDataList.Add(equipmentLib);
		
		equipmentEnchantLib = new StaticData_EquipmentEnchantLib();
		gameDataList.Add(equipmentEnchantLib);

		projectileLib = new StaticData_ProjectileLib();
		gameDataList.Add(projectileLib);
		
		hairStyleLib = new StaticData_HairStyleLib();
		gameDataList.Add(hairStyleLib);
		
		talentLib = new StaticData_TalentLib();
		gameDataList.Add(talentLib);
		
		talentMapLib = new StaticData_TalentMap();
		gameDataList.Add(talentMapLib);
		
		sceneLib = new StaticData_SceneLib();
		gameDataList.Add(sceneLib);

		followpetLib = new StaticData_FollowPetLib();
		gameDataList.Add(followpetLib);
		
		storeProductLib = new StaticData_StoreProductLib();
		gameDataList.Add(storeProductLib);
	}
	
}
