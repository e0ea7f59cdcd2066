/*
 * Loads the static data tables and the saved progress from the test's data folders and checks the
 * lookups and save files built from them. InitialUnlocksAsConfigTxt sets the initial unlocks that
 * InitRuntimeData reads, so each test calls it before that method. Calling InitRuntimeData a
 * second time reads back what the first call's changes saved, which is how the save tests check
 * the round trip. Other tests write a save file by hand first to check how odd values and
 * old-version saves are read.
 */
using System.Collections.Generic;
using System.IO;
using EnumDefine;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	/// <summary>
	/// These arrays are the unlocks a new save starts with, so the tests below can tell locked from
	/// unlocked rows.
	/// </summary>
	void InitialUnlocksAsConfigTxt()
	{
		Config.EQUIPMENT_INITUNLOCK = new int[] { 1018001, 1018003 };
		Config.EQUIPMENTTYPE_INITUNLOCK = new ENUM_EquipType[] { ENUM_EquipType.E_Weapon_Sword, ENUM_EquipType.E_Armor };
		Config.PASSIVE_INITUNLOCK = new int[] { 3020001 };
	}

	[Fact]
	public void LoadsEveryTableAndLooksUpItsRows()
	{
		LoadGameData();
		InitialUnlocksAsConfigTxt();
		RuntimeDataManager.InitRuntimeData();
		RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();

		Assert.Equal(20, StaticDataManager.gameDataList.Count);
		Assert.Equal(ENUM_ItemType.E_Gold, StaticDataManager.lootItemLib.GetLootItemById(1012001).itemType);
		Assert.Null(StaticDataManager.lootItemLib.GetLootItemById(42));

		StaticData_LootWeightItem weight = StaticDataManager.lootWeightLib.GetLootWeightItemById(1801);
		int value = weight.GetLootValue();
		// The weight row's value comes out as one of two amounts, 10 or 15.
		Assert.Contains(value, new[] { 10, 15 });
		List<Vector2> loot = StaticDataManager.lootItemLib.GetRandomItems(weight.staticStr, weight.randStr, value, weight.adjustLootLevel);
		Assert.NotEmpty(loot);
		foreach (Vector2 item in loot)
		{
			// Each loot entry is a Vector2 whose x holds the item id.
			Assert.NotNull(StaticDataManager.lootItemLib.GetLootItemById((int)item.x));
		}
		// a row without a random table has nothing to spend its value on
		List<Vector2> none = null;
		// The call runs on a task with a 5 s limit, so a loop that never spends its value fails
		// the test rather than hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => none = StaticDataManager.lootItemLib.GetRandomItems("", "", value, 0)).Wait(5000), "the random loot never ended");
		Assert.Empty(none);

		List<int> levels = new List<int>();
		List<int> treasures = new List<int>();
		StaticDataManager.sceneLib.GetRandomSceneList(ref levels, ref treasures, ENUM_SceneThemeType.E_Forest, false);
		levels.Sort();
		// The forest rows split into level scenes 201 and 202 and treasure scene 203, and the
		// level order is sorted because the pick is random.
		Assert.Equal(new List<int> { 201, 202 }, levels);
		Assert.Equal(new List<int> { 203 }, treasures);

		Config.USERLANGUAGE = ENUM_Lanaguage.E_ZHCN;
		Assert.Equal("正在检查版本...", StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_loadingVerContent"));
		Config.USERLANGUAGE = ENUM_Lanaguage.E_EN;
		Assert.Equal("Checking version...", StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_loadingVerContent"));
		// An unknown key comes back as the key itself.
		Assert.Equal("no_such_key", StaticDataManager.languageLib.GetLanaguage("no_such_key"));

		// a passive level's description with three values
		StaticData_RolePassiveItem passive = StaticDataManager.passiveLib.GetPassiveById(3020001);
		// With values 2, 3 and 4 given, the description uses the first one.
		passive._passiveDesParamList = new[] { "[2][3][4]" };
		Assert.Equal("Attack +2 per stack.", passive.passiveDes);
	}

	[Fact]
	public void TablesEndingWithANewlineLoadTheSameRows()
	{
		CopyDataTables();
		foreach (string file in Directory.GetFiles(Path.Combine(persistentPath, "StaticDataTXT")))
		{
			// Each table is made to end with exactly one newline, without doubling one already
			// there.
			if (!File.ReadAllText(file).EndsWith("\n")) File.AppendAllText(file, "\n");
		}
		// A key with no text is appended; the other language rows must still load.
		File.AppendAllText(Path.Combine(persistentPath, "StaticDataTXT", "Language.txt"), "key_only\n");
		InitGameData();

		Assert.Equal(5, StaticDataManager.lootWeightLib.lootWeightList.Length);
		Assert.NotNull(StaticDataManager.sceneLib.GetSceneDataById(101));
		Assert.Equal("Checking version...", StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_loadingVerContent"));
		// The pool keeps 8 ready item icons after data loads.
		Assert.Equal(8, ObjectPool.instance.staticRemainDic["UI/ItemIcon"]);
	}

	[Fact]
	public void ProgressIsSavedAndReadBack()
	{
		LoadGameData();
		InitialUnlocksAsConfigTxt();
		RuntimeDataManager.InitRuntimeData();
		Assert.False(RuntimeDataManager.equipData.GetEquipLocked(1018001));
		Assert.True(RuntimeDataManager.equipData.GetEquipLocked(1018002));
		Assert.True(RuntimeDataManager.equipData.GetEquipTypeLocked(ENUM_EquipType.E_Weapon_Bow));
		Assert.False(RuntimeDataManager.passiveData.GetPassiveLocked(3020001));
		Assert.True(RuntimeDataManager.passiveData.GetPassiveLocked(3020002));

		RuntimeDataManager.equipData.UnlockEquipType(ENUM_EquipType.E_Weapon_Bow);
		RuntimeDataManager.equipData.UnlockEquip(1018002);
		RuntimeDataManager.equipData.Equip_LevelUp(1018001);
		RuntimeDataManager.equipData.Equip_LevelUp(1018001);
		RuntimeDataManager.passiveData.UnlockPassive(3020002);
		RuntimeDataManager.passiveData.Passive_LevelUp(3020001);
		RuntimeDataManager.talentData.Talent_LevelUp(1501);
		RuntimeDataManager.resouceItemData.AddResource(1013001, 3);
		RuntimeDataManager.worldData.SetCurSoul(42);

		// The second call reads back all the changes made above.
		RuntimeDataManager.InitRuntimeData();
		Assert.False(RuntimeDataManager.equipData.GetEquipTypeLocked(ENUM_EquipType.E_Weapon_Bow));
		Assert.False(RuntimeDataManager.equipData.GetEquipLocked(1018002));
		Assert.Equal(2, RuntimeDataManager.equipData.GetEquipLevel(1018001));
		Assert.False(RuntimeDataManager.passiveData.GetPassiveLocked(3020002));
		Assert.Equal(1, RuntimeDataManager.passiveData.GetPassiveLevel(3020001));
		Assert.Equal(1, RuntimeDataManager.talentData.GetTalentLv(1501));
		Assert.Equal(3, RuntimeDataManager.resouceItemData.GetResourceCount(1013001));
		Assert.Equal(42, RuntimeDataManager.worldData.curMainPlayerSoul);
	}

	[Fact]
	public void SavedEquipmentLevelAboveTheCapIsReadAsTheLastLevel()
	{
		LoadGameData();
		InitialUnlocksAsConfigTxt();
		Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
		// A saved level of 99 for equipment 1018001, beyond its upgrade cap.
		File.WriteAllText(Config.RuntimeData_PersistentPath + "equipmentData.txt",
			"{\"equipTypeLockList\":[],\"equipLevelList\":[{\"x\":1018001,\"y\":99}],\"equipLockList\":[]}");

		RuntimeDataManager.InitRuntimeData();

		// the levels of an equipment row are 0 .. cap - 1
		Assert.Equal(Config.EQUIPMENT_UPGRADELEVEL_CAP - 1, RuntimeDataManager.equipData.GetEquipLevel(1018001));
		// The base attack table has one entry per level, so cap - 1 is the last valid index.
		Assert.Equal(Config.EQUIPMENT_UPGRADELEVEL_CAP, StaticDataManager.equipmentLib.GetEquipmentById(1018001).baseAtk.Length);
	}

	[Fact]
	public void TalentsOfAnOldVersionAreRefundedAsSoulOnce()
	{
		LoadGameData();
		InitialUnlocksAsConfigTxt();
		Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
		// A save marked with an older apk version holds talent 1501 at level 2.
		File.WriteAllText(Config.RuntimeData_PersistentPath + "talentData.txt",
			"{\"talentList\":[{\"x\":1501,\"y\":2}],\"apkVersion\":\"0_1_1707010000\"}");
		File.WriteAllText(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt", "{}");

		RuntimeDataManager.InitRuntimeData();

		// talent-map 1501: (1501 % 10000 / 100) / 2 + 1 = 8, times 15 soul
		Assert.Equal(0, RuntimeDataManager.talentData.GetTalentLv(1501));
		Assert.Equal(120, RuntimeDataManager.worldData.curMainPlayerSoul);
		// The refund deletes the combat save and keeps a backup of the talent data.
		Assert.False(File.Exists(Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt"));
		Assert.True(File.Exists(Config.RuntimeData_PersistentPath + "talentData_backup.txt"));

		RuntimeDataManager.talentData.Talent_LevelUp(1501);
		// The second load does not refund again: the new level stays and the soul is still 120.
		RuntimeDataManager.InitRuntimeData();
		Assert.Equal(1, RuntimeDataManager.talentData.GetTalentLv(1501));
		Assert.Equal(120, RuntimeDataManager.worldData.curMainPlayerSoul);
	}
}
