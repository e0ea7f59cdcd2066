/*
 * Tests field mechanics without the title's start flow. StartPlayer boots, waits for loading to
 * finish and builds the main player by hand, and EnterZone puts the players into a zone made by
 * ZoneBuilder and waits for its callback. Each test then places enemies, exits, chests or loot and
 * steps the engine to check placement, pickups, zone changes, nearest-role search and loot
 * effects.
 */
using System.Collections.Generic;
using System.Linq;
using EnumDefine;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	// the main player as GameStarter makes him
	CombatRole_Player StartPlayer()
	{
		BootToTitle();
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance != null && !UIManager.instance.loadingPanel.gameObject.activeSelf, 3000), "the boot did not finish");
		// The player is spawned off the field at (-100,-100); EnterZone later places him at the
		// zone's entrance.
		CombatRole_Player player = PhotonNetwork.Instantiate("Player", new Vector3(-100f, -100f, 0f), Quaternion.identity, 0).GetComponent<CombatRole_Player>();
		CombatFieldInfo.instance.mainPlayer = player;
		player.transform.parent = CombatFieldInfo.instance.transform;
		player.InitRole(1001, 1000000, 1001, ENUM_TeamType.E_Ally, 1);
		player.SetPlayerData(Config.PLAYER_MOVESPEED, "Player");
		return player;
	}

	CombatField_Zones EnterZone(CombatField_Zones zone, int entranceIdx)
	{
		bool entered = false;
		// The callback only sets a flag, and the wait below fails after 100 steps if it never
		// runs.
		CombatFieldInfo.instance.SetCurZone(zone, entranceIdx, true, () => entered = true);
		Assert.True(Engine.StepUntil(() => entered, 100), "the players did not enter the zone");
		return zone;
	}

	[Fact]
	public void ZoneStartsWithItsEnemyAndThePlayerPicksUpGold()
	{
		CombatRole_Player player = StartPlayer();
		CombatField_Zones zone = ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5));
		ZoneBuilder.AddEnemy(zone, 2001, 2000001, new Vector2(15, 5)).isAiWorking = false;
		ZoneBuilder.AddLeave(zone, new Vector2(19, 5), 1);
		EnterZone(zone, 0);

		CombatRole monster = zone.roleList.Single(r => r.roleId == 2001);
		// AddEnemy's spot is kept, the role joins the enemy team under the zone's transform, and
		// its AI stays off as set.
		Assert.Equal(new Vector2(15, 5), monster.positionV2);
		Assert.Equal(ENUM_TeamType.E_Enemy, monster.teamType);
		Assert.Equal(zone.transform, monster.transform.parent);
		Assert.False(monster.aiManager.isAIWorking);
		Assert.Equal(new Vector2(2, 5), player.positionV2);
		Assert.Contains(player, zone.roleList);
		Assert.Single(zone.zoneData.leaveZoneList);

		int gold = player.gold;
		// The item is dropped at the player's feet, so the pickup needs no walking.
		CombatFieldInfo.instance.AddLoot(1012001, 1, player.positionV2);
		LootItem loot = zone.activeObjectList.OfType<LootItem>().Single();
		Assert.Equal(1012001, loot.itemData.itemId);
		float height = 0;
		// The highest model height seen over the steps shows the drop's arc; the item turns active
		// only once it is back at height 0.
		Assert.True(Engine.StepUntil(() => { height = Mathf.Max(height, loot.modelManager.transform.localPosition.y); return loot.isActive; }, 100), "the gold did not land");
		Assert.True(height > 0.1f, "the gold did not fly up");
		Assert.Equal(0f, loot.modelManager.transform.localPosition.y);
		Assert.True(Engine.StepUntil(() => player.gold != gold, 100), "the gold was not picked up");
		Assert.Equal(gold + Fun.GetInt(loot.itemData.param1), player.gold);
		Engine.Step();
		Assert.Empty(zone.activeObjectList);
	}

	[Fact]
	public void PlayerInAnExitToTheNextZoneIsPlacedAtItsEntrance()
	{
		CombatRole_Player player = StartPlayer();
		// Entrance 0 is (2,5) and entrance 1 is (16,5); the treasure zone's way back uses entrance
		// 1 through entranceIdx.
		CombatField_Zones zone = ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5), new Vector2(16, 5));
		CombatField_ZoneItem_Leave exit = ZoneBuilder.AddLeave(zone, new Vector2(19, 5), 1);
		CombatField_Zones treasure = ZoneBuilder.Build("Treasure", new Rect(100, 0, 10, 10), new Vector2(104, 5));
		CombatField_ZoneItem_Leave back = ZoneBuilder.AddLeave(treasure, new Vector2(101, 5), 0);
		exit.leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone;
		exit.nextZone = treasure;
		back.leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone;
		back.nextZone = zone;
		back.entranceIdx = 1;
		EnterZone(zone, 0);

		// Setting the position inside the exit is enough; stepping the engine lets the exit notice
		// the player.
		player.transform.position = new Vector3(19.5f, 5, 5);
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.curZone == treasure && CombatFieldInfo.instance.isActive, 100), "the player did not go through the exit");
		Assert.Equal(new Vector2(104, 5), player.positionV2);
		Assert.False(zone.gameObject.activeSelf);

		player.transform.position = new Vector3(101, 5, 5);
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.curZone == zone, 100), "the player did not come back");
		// Returning lands on entrance 1, three units from the exit at x 19, so the player is not
		// inside it and two more steps do not send him back.
		Assert.Equal(new Vector2(16, 5), player.positionV2);
		Engine.Step(2);
		Assert.False(exit.isMainPlayerIn);
		Assert.Equal(zone, CombatFieldInfo.instance.curZone);
	}

	[Fact]
	public void PlacedChestOpensWithThePickButtonAndSpillsItsLoot()
	{
		CombatRole_Player player = StartPlayer();
		CombatField_Zones zone = ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5));
		ZoneBuilder.AddActiveObject(zone, "AcitveObject/ActiveObject_Chest_01", new Vector2(2.5f, 5));
		EnterZone(zone, 0);
		ActiveObject_Chest chest = zone.activeObjectList.OfType<ActiveObject_Chest>().Single();
		// lootList entries carry their counts in y, so the sum is the number of items expected to
		// spill.
		int lootCount = chest.lootList.Sum(l => (int)l.y);

		Engine.Step();
		// The chest half a unit from the player becomes the zone's current object after one step,
		// which shows the pick button.
		Assert.Equal(chest, zone.curActiveObject);
		Assert.True(UIManager.instance.combatfieldPanel.inputPanel.pickBTN.activeSelf);
		Assert.Equal("aoName_Chest", chest.activeObjName);
		UIManager.instance.combatfieldPanel.inputPanel.tutorial_move_attack.SetActive(false); // no tutorial in this scene
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown(CombatField_Zones.PICK_ORDER);
		// The chest turns inactive as soon as the key is pressed; its items appear over the
		// following steps.
		Assert.False(chest.isActive);
		Assert.True(Engine.StepUntil(() => zone.activeObjectList.OfType<LootItem>().Count() == lootCount, 100), "the chest's loot did not spill");
	}

	[Fact]
	public void NearestRoleIsOfAnotherTeamWithinRange()
	{
		CombatRole_Player player = StartPlayer();
		CombatField_Zones zone = EnterZone(ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5)), 0);
		CombatRole near = CombatFieldUtils.CreateCombatRole(2001, 2000001, 2001, 1, new Vector2(5, 5), ENUM_TeamType.E_Enemy, new Vector2[0]);
		CombatRole far = CombatFieldUtils.CreateCombatRole(2001, 2000001, 2001, 1, new Vector2(9, 5), ENUM_TeamType.E_Enemy, new Vector2[0]);
		CombatRole pot = CombatFieldUtils.CreateCombatRole(2001, 2000001, 2001, 1, new Vector2(3, 5), ENUM_TeamType.E_Neutral, new Vector2[0]);
		foreach (CombatRole r in new[] { near, far, pot }) CombatFieldInfo.instance.AddRole(r);

		// From the player at x 2, the neutral at x 3 is skipped, so the enemy at x 5 (distance 3)
		// is the nearest within 10.
		Assert.Equal(near, CombatFieldInfo.instance.GetNearestRole(ENUM_TeamType.E_Ally, player.position, 10));
		// Range 2 reaches only the neutral at distance 1, which is still skipped, so nothing is
		// found.
		Assert.Null(CombatFieldInfo.instance.GetNearestRole(ENUM_TeamType.E_Ally, player.position, 2));
		// With the last argument false, the neutral counts and wins at distance 1.
		Assert.Equal(pot, CombatFieldInfo.instance.GetNearestRole(ENUM_TeamType.E_Ally, player.position, 10, false));
		Assert.Equal(player, CombatFieldInfo.instance.GetNearestRole(ENUM_TeamType.E_Enemy, near.position, 10));
		// Given only the neutral team as a key, this overload finds pot.
		Assert.Equal(pot, CombatFieldInfo.instance.GetNearestRole(player.position, 99, new Dictionary<ENUM_TeamType, int> { { ENUM_TeamType.E_Neutral, 0 } }));

		// Losing all of its max HP kills near and takes it out of roleList, which leaves the far
		// enemy at distance 7 as the nearest.
		near.TakeDamage(-near.roleAttr.curMaxHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, true, true);
		Assert.DoesNotContain(near, zone.roleList);
		Assert.Equal(far, CombatFieldInfo.instance.GetNearestRole(ENUM_TeamType.E_Ally, player.position, 10));
	}

	[Fact]
	public void EachLootItemTypeActsOnThePlayer()
	{
		CombatRole_Player player = StartPlayer();
		CombatField_Zones zone = EnterZone(ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5)), 0);
		player.OnSetMaxHPBottle(Config.BASE_MAXHPBOTTLE);
		player.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, 1018001, "", 0f);
		int soul = player.soul, key = player.key, bottle = player.curHPBottle;
		// Each pick applies one loot item straight to the player with the given enchant, with no
		// drop or pickup in the zone.
		System.Action<int, string> pick = (id, enchant) => CombatFieldUtils.ActiveLootItemForRole(player, StaticDataManager.lootItemLib.GetLootItemById(id), enchant, "0");

		pick(1012002, "");
		Assert.Equal(soul + 1, player.soul);
		pick(1014001, "");
		Assert.Equal(key + 1, player.key);
		pick(1011001, "");
		Assert.Equal(bottle + 1, player.curHPBottle);
		pick(1016001, "");
		Assert.Contains(player.buffManager.buffList, b => b.buffData.buffId == 1301);
		pick(1017001, "");
		Assert.Contains(player.passiveManager.passiveList, p => p.passiveData.passiveId == 3020001);
		pick(1015001, "");
		Assert.Contains(player.passiveManager.passiveList, p => p.passiveData.passiveId == 3012000);
		pick(1013001, "");
		Assert.Equal(1, player.inventory.inventoryDic[1013001]);
		pick(1019001, "");
		Assert.Contains(player.roleStateMachine.actionStates, a => a.param1 == "1102");

		// Picking a weapon equips it with its enchant and drops the weapon held before, 1018001,
		// into the zone as an equipment loot item.
		pick(1018002, "[ATTR:E_BaseATK:2]");
		Assert.Equal(1018002, player.equipManager.weaponData.equipId);
		Assert.Equal("[ATTR:E_BaseATK:2]", player.equipManager.wpnEnchant);
		LootItem_Equipment dropped = zone.activeObjectList.OfType<LootItem_Equipment>().Single();
		Assert.Equal(1018001, dropped.itemData.itemId);
	}
}
