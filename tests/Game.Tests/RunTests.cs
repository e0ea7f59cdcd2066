/*
 * Plays whole runs from the title screen through the scenes GameStarter loads, checking level
 * order, treasure zones, saving and continuing. BootWithZones hooks every scene load, records its
 * name and builds a zone whose exits match the scene's row. Start, Walk and Exit then press start,
 * move the player onto an exit and wait until the next zone is entered and Ready. The save file is
 * read back after level changes, and a reset followed by a second boot tests continuing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RunTests : GameTest
{
	/// <summary>
	/// This holds scene names in load order. The list survives an engine reset unless it is
	/// cleared, so tests can check exactly which scenes were loaded.
	/// </summary>
	readonly List<string> loaded = new List<string>();
	string SavePath { get { return Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt"; } }
	CombatFieldInfo Field { get { return CombatFieldInfo.instance; } }

	// the title, then each loaded scene holds a zone with as many exits as its scene row says (one in the main home)
	void BootWithZones(System.Action<CombatField_Zones> fill = null)
	{
		BootToTitle();
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			loaded.Add(scene.name);
			StaticData_SceneItem data = StaticDataManager.sceneLib.sceneList.FirstOrDefault(s => s.scenePath == "Scenes/" + scene.name);
			// The zone has three entrances: (2,5) for arriving, and (16,3) and (16,7) for coming
			// back through exit 1 or exit 2.
			CombatField_Zones zone = ZoneBuilder.Build(scene.name, new Rect(0, 0, 20, 10), new Vector2(2, 5), new Vector2(16, 3), new Vector2(16, 7));
			for (int i = 0; i < (data == null ? 1 : data.exitCount); i++)
			{
				// Exit i sits at y 3 + 4i with index i + 1: with two exits, index 1 is at (19,3)
				// and index 2 at (19,7), level with the return entrances.
				ZoneBuilder.AddLeave(zone, new Vector2(19, 3 + 4 * i), i + 1);
			}
			if (fill != null && data != null) fill(zone);
		};
	}

	// the zone is entered and its treasure zone, if any, is joined to its exit
	bool Ready()
	{
		// An E_NextZone exit counts as ready only once its nextZone is set; next-level exits need
		// no link.
		return Field.curZone.zoneData.leaveZoneList.All(l => l.leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel || l.nextZone != null);
	}

	CombatRole_Player Start()
	{
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		Assert.True(Engine.StepUntil(() => Field.isActive && Ready(), 300), "the zone was not entered");
		return Field.mainPlayer;
	}

	// the player walks into the exit; the loaded zone (or the treasure zone) is entered
	void Walk(CombatField_ZoneItem_Leave exit)
	{
		CombatField_Zones from = Field.curZone;
		Field.mainPlayer.transform.position = exit.transform.position;
		Assert.True(Engine.StepUntil(() => Field.curZone != from && Field.isActive && Ready(), 300), "the next zone was not entered");
	}

	CombatField_ZoneItem_Leave Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType type)
	{
		return Field.curZone.zoneData.leaveZoneList.First(l => l.leaveType == type);
	}

	[Fact]
	public void NewRunMakesThePlayerAndEntersTheMainHome()
	{
		LoadGameData();
		// Runtime data is set up before boot so that the talent level and the soul are in place
		// when the player is made.
		RuntimeDataManager.InitRuntimeData();
		RuntimeDataManager.talentData.Talent_LevelUp(1501);
		RuntimeDataManager.worldData.SetCurSoul(42);
		BootWithZones();
		CombatRole_Player player = Start();

		Assert.Equal(1001, player.roleId);
		Assert.Contains(player.equipManager.weaponData.equipId, Config.INITWEAPONLIST);
		Assert.Contains(player.equipManager.armorData.equipId, Config.INITARMORLIST);
		Assert.Equal("[1501:1]", player.curTalentStr);
		// Starting gold is the config's STARTCOIN plus the player's own startCoin, cast to int.
		Assert.Equal(Config.STARTCOIN + (int)player.startCoin, player.gold);
		Assert.Equal(42, player.soul);
		Assert.Equal(Config.BASE_MAXHPBOTTLE, player.maxHPBottle);
		Assert.Equal(new[] { "MainHome" }, loaded);
		Assert.Equal("MainHome", Field.curZone.name);
		Assert.Equal(new Vector2(2, 5), player.positionV2);
		// Only the contents of the level list are checked, not their order, hence the OrderBy.
		Assert.Equal(new[] { 101, 102 }, GameStarter.instance.levelList.OrderBy(l => l));
		Assert.Equal(new[] { 103 }, GameStarter.instance.levelTreasureList);
		Assert.Equal(0, GameStarter.instance.curlevelIdx);
		Assert.False(File.Exists(SavePath));
	}

	[Fact]
	public void ExitsLeadThroughTheFourThemesToVictory()
	{
		BootWithZones();
		Start();
		for (int level = 0; level < 7; level++)
		{
			Walk(Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel));
			Runtime_PlayerCombatFieldData save = JsonUtility.FromJson<Runtime_PlayerCombatFieldData>(File.ReadAllText(SavePath));
			// Each level change writes the save with an index one behind curlevelIdx and the same
			// level list.
			Assert.Equal(GameStarter.instance.curlevelIdx - 1, save.levelIdx);
			Assert.Equal(GameStarter.instance.levelList, save.levelList);
		}
		Assert.Equal(new[] { "MainHome", "Graveyard", "Graveyard", "Forest", "Forest", "Cave", "Cave", "Final" },
			loaded.Where(n => !n.Contains("Treasure")).Select(n => n.Split('_')[0]));
		Assert.False(UIManager.instance.finishePanel.gameObject.activeSelf);

		// Walk is not used because the final exit opens the victory panel rather than entering a
		// new zone.
		Field.mainPlayer.transform.position = Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel).transform.position;
		Assert.True(Engine.StepUntil(() => UIManager.instance.finishePanel.gameObject.activeSelf, 100), "the victory panel did not show");
		// No scene loads after the final exit; the last load is still the boss level.
		Assert.Equal("Final_Boss", loaded.Last());
	}

	[Fact]
	public void LevelWithTwoExitsHasATreasureZoneOnlyWhileATreasureIsLeft()
	{
		BootWithZones();
		Start();
		Assert.Equal(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel, Assert.Single(Field.curZone.zoneData.leaveZoneList).leaveType);

		Walk(Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel));
		CombatField_Zones level = Field.curZone;
		CombatField_ZoneItem_Leave treasureExit = Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone);
		Assert.Equal("Graveyard_Treasure_01", treasureExit.nextZone.name);
		// Entering the level used up the only entry in levelTreasureList and flagged this level as
		// having a treasure.
		Assert.True(GameStarter.instance.hasTreasureList[0]);
		Assert.Empty(GameStarter.instance.levelTreasureList);

		Walk(treasureExit);
		Assert.Equal(treasureExit.nextZone, Field.curZone);
		Walk(Field.curZone.zoneData.leaveZoneList[0]);
		Assert.Equal(level, Field.curZone);
		// Coming back puts the player at the entrance that matches the exit's selfEntranceIdx:
		// index 1 gives (16,3) and index 2 gives (16,7).
		Assert.Equal(new Vector2(16, 3 + 4 * (treasureExit.selfEntranceIdx - 1)), Field.mainPlayer.positionV2);

		Walk(Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel));
		// With no treasure left, the next level's second exit stays a next-level exit.
		Assert.Equal(2, Field.curZone.zoneData.leaveZoneList.Count(l => l.leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel));
		Assert.Single(loaded, n => n.Contains("Treasure"));
	}

	[Fact]
	public void ContinueBringsBackTheSavedPlayerAndLoadsTheNextLevel()
	{
		BootWithZones();
		CombatRole_Player player = Start();
		player.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, 1018002, "[ATTR:E_Crit:3]", -999f);
		player.passiveManager.AddPassiveById(3020001, 2, false);
		player.inventory.AddItem(1013002, 4);
		player.TakeDamage(-30, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, true, false);
		player.roleAttr.AdjustMP(-5);
		player.roleAttr.SetCurShield(7);
		player.roleAttr.SetCurRage(9);
		player.SetKey(2);
		player.SetGold(77);
		player.SetSoul(33);
		player.OnSetHPBottle(1);
		CombatFieldUtils.SpawnFollowPetForRole(3001, player);
		Walk(Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel));
		Walk(Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel));
		float hp = player.roleAttr.curHP, mp = player.roleAttr.curMP, atk = player.atk;
		List<int> levels = new List<int>(GameStarter.instance.levelList);

		// The reset leaves the save file in place, so the second boot continues the run.
		Engine.Reset();
		// The list survived the reset, so it is cleared to check only the continued run's loads.
		loaded.Clear();
		BootWithZones();
		player = Start();

		Assert.Equal(1018002, player.equipManager.weaponData.equipId);
		Assert.Equal("[ATTR:E_Crit:3]", player.equipManager.wpnEnchant);
		Assert.Equal(2, player.passiveManager.passiveList.Single(p => p.passiveData.passiveId == 3020001).currentStack);
		Assert.Equal(4, player.inventory.inventoryDic[1013002]);
		Assert.Equal(new[] { hp, mp, 7, 9, atk }, new[] { player.roleAttr.curHP, player.roleAttr.curMP, player.roleAttr.curShield, player.roleAttr.curRage, player.atk });
		Assert.Equal(new[] { 2, 77, 33, 1 }, new[] { player.key, player.gold, player.soul, player.curHPBottle });
		Assert.Equal(3001, Assert.Single(player.petList).roleId);
		Assert.Equal(levels, GameStarter.instance.levelList);
		// Continuing lands on index 2 with the same level list and loads exactly one level scene,
		// levels[1], without the main home.
		Assert.Equal(2, GameStarter.instance.curlevelIdx);
		Assert.Equal(StaticDataManager.sceneLib.GetSceneDataById(levels[1]).scenePath, "Scenes/" + Assert.Single(loaded, n => !n.Contains("Treasure")));
	}

	[Fact]
	public void ALevelHoldingAnEnemyIsEnteredAtItsEntranceThoughItsExitIsWhereThePlayerLeft()
	{
		List<string> errors = new List<string>();
		BootWithZones(zone => ZoneBuilder.AddEnemy(zone, 2001, 2000001, new Vector2(10, 5)).isAiWorking = false);
		// Exceptions logged while the level is entered are collected, and there must be none at
		// the end.
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
		Start();
		Walk(Exit(CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel));

		Assert.Equal(StaticDataManager.sceneLib.GetSceneDataById(GameStarter.instance.levelList[0]).scenePath, "Scenes/" + Field.curZone.name);
		// Arriving from the main home places the player at the level's first entrance, not where
		// the exit was.
		Assert.Equal(new Vector2(2, 5), Field.mainPlayer.positionV2);
		Assert.Single(Field.curZone.roleList, r => r.roleId == 2001);
		Engine.Step(10);
		Assert.True(Field.isActive);
		Assert.Equal(1, GameStarter.instance.curlevelIdx);
		Assert.Empty(errors);
	}
}
