/*
 * Tests UI panels opened straight through UIManager rather than through NPCs. StartWithPlayer
 * boots to the title, creates a main player through PhotonNetwork.Instantiate, registers it in
 * CombatFieldInfo and gives it soul in both the player and worldData; the talent, upgrade, unlock
 * and wheel tests start from it. The player-info test instead starts a real run with a built zone.
 * Learn selects a talent map and then learns it, the order the talent panel needs.
 */
using UnityEngine;
using EnumDefine;
using Xunit;

public class PanelTests : GameTest
{
	// Booted to the title with the main player made as GameStarter.RestartGame makes it, holding `soul`.
	CombatRole_Player StartWithPlayer(int soul)
	{
		BootToTitle();
		CombatRole_Player player = PhotonNetwork.Instantiate("Player", new Vector3(-100f, -100f, 0f), Quaternion.identity, 0).GetComponent<CombatRole_Player>();
		// Registering the player as mainPlayer lets the panels charge it: the tests read the spent
		// soul back from this object.
		CombatFieldInfo.instance.mainPlayer = player;
		player.InitRole(1001, 1000000, 1001, ENUM_TeamType.E_Ally, 1);
		player.SetPlayerData(Config.PLAYER_MOVESPEED, "Player");
		player.SetSoul(soul);
		RuntimeDataManager.worldData.SetCurSoul(soul, true);
		return player;
	}

	void Learn(int talentMapId)
	{
		// Selecting first matters: LearnTalent acts on the talent last selected.
		UIManager.instance.talentPanel.OnBTNCallback_SelectTalent(talentMapId);
		UIManager.instance.talentPanel.OnBTNCallback_LearnTalent();
	}

	[Fact]
	public void LearningATalentTheSoulCoversRaisesItAndTakesItsCost()
	{
		CombatRole_Player player = StartWithPlayer(25);
		UIManager.instance.ShowUI_Talent();
		// 25 - 10 = 15, both on the player and in worldData.
		Learn(1501); // costs 10
		Assert.Equal(1, RuntimeDataManager.talentData.GetTalentLv(1501));
		Assert.Equal(15, player.soul);
		Assert.Equal(15, RuntimeDataManager.worldData.curMainPlayerSoul);

		// 30 exceeds the 15 left, so learning is refused with the hint and nothing is spent.
		Learn(1503); // costs 30
		Assert.Equal(0, RuntimeDataManager.talentData.GetTalentLv(1503));
		Assert.Equal(15, player.soul);
		Assert.Equal("Not enough souls.", UIManager.instance.talentPanel.hintText.text);

		UIManager.instance.talentPanel.BTNCallback_OnClose();
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		Assert.False(UIManager.instance.talentPanel.gameObject.activeSelf);
	}

	[Fact]
	public void ATalentNeedsItsConditionsAndStopsAtItsMaxStack()
	{
		CombatRole_Player player = StartWithPlayer(1000);
		UIManager.instance.ShowUI_Talent();
		// 1502 needs 1501 first, so this first attempt is refused with the hint.
		Learn(1502); // needs 1501
		Assert.Equal(0, RuntimeDataManager.talentData.GetTalentLv(1502));
		Assert.Equal("Learn the previous talent first.", UIManager.instance.talentPanel.hintText.text);
		// Four attempts on 1501: three succeed at 10 each, and the fourth stops at the max stack
		// of 3 with "Max level" and no charge, leaving 1000 - 30 = 970.
		for (int i = 0; i < 4; i++)
		{
			Learn(1501);
		}
		Assert.Equal(3, RuntimeDataManager.talentData.GetTalentLv(1501));
		Assert.Equal(1000 - 3 * 10, player.soul);
		Assert.Equal("Max level", UIManager.instance.talentPanel.hintText.text);
		// With 1501 learned, the condition for 1502 now holds.
		Learn(1502);
		Assert.Equal(1, RuntimeDataManager.talentData.GetTalentLv(1502));
	}

	[Fact]
	public void ThePlayerInfosButtonOpensTheDetailPanelForItsPlayer()
	{
		BootToTitle();
		// Every scene loaded after the title gets a 20 by 10 zone named after the scene, with its
		// exit at (19, 5).
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => ZoneBuilder.AddLeave(ZoneBuilder.Build(scene.name, new Rect(0, 0, 20, 10), new Vector2(2, 5)), new Vector2(19, 5), 1);
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		Assert.True(Engine.StepUntil(() => UIManager.instance.combatfieldPanel.gameObject.activeSelf, 300), "the run did not start");
		Engine.Step();
		CombatRole_Player player = CombatFieldInfo.instance.mainPlayer;
		// A passive at level 1 so the detail panel has one entry; its shown name is "Fury".
		player.passiveManager.AddPassiveById(3020001, 1, false);
		UI_PlayerDetailInfoPanel detail = UIManager.instance.combatfieldPanel.playerDetailPanel;
		Assert.False(detail.gameObject.activeSelf);

		UIManager.instance.combatfieldPanel.playerInfoList[0].OnBTNCallback_ShowPlayerDetail();
		Assert.True(detail.gameObject.activeSelf);
		// HP shows curMaxHP as a string and attack shows the attack floored to an integer.
		Assert.Equal(new[] { "" + player.roleAttr.curMaxHP, "" + Mathf.FloorToInt(player.atk) }, new[] { detail.hpText.text, detail.atkText.text });
		Assert.Equal("Fury", Assert.Single(detail.detail_PassiveRoot.GetComponentsInChildren<UI_PlayerInfo_Detail_PassiveItem>()).passiveNameText.text);
	}

	[Fact]
	public void UpgradingSpendsTheLevelsMaterialsUpToTheLastLevelOfTheArrays()
	{
		StartWithPlayer(0);
		UIManager.instance.ShowUI_EquipUpgrade();
		UI_EquipUpgradePanel panel = UIManager.instance.equipUpgradepanel;
		panel.ShowItemUpgradePanel(StaticDataManager.equipmentLib.GetEquipmentById(1018001));
		// With no materials the upgrade is refused and the level stays 0.
		panel.BTNCallback_OnUpgrade();
		Assert.Equal(0, RuntimeDataManager.equipData.GetEquipLevel(1018001));
		Assert.Equal("Not enough materials.", panel.hintText.text);

		// 11 of 1013001 and 3 of 1013002: four upgrades spend 1 + 2 + 3 + 4 = 10 of the first and
		// 1 + 1 = 2 of the second, leaving 1 of each, and the fifth is refused at the cap.
		RuntimeDataManager.resouceItemData.AddResource(1013001, 11);
		RuntimeDataManager.resouceItemData.AddResource(1013002, 3);
		for (int i = 0; i < 5; i++)
		{
			panel.BTNCallback_OnUpgrade();
		}
		// levels 0..3 cost [1],[2],[3][1],[4][1]; level 4 is the cap's last index
		Assert.Equal(Config.EQUIPMENT_UPGRADELEVEL_CAP - 1, RuntimeDataManager.equipData.GetEquipLevel(1018001));
		Assert.Equal(1, RuntimeDataManager.resouceItemData.GetResourceCount(1013001));
		Assert.Equal(1, RuntimeDataManager.resouceItemData.GetResourceCount(1013002));
		Assert.Equal("Max level", panel.hintText.text);
	}

	[Fact]
	public void UnlockingALockedEquipmentTypeCostsItsPrice()
	{
		CombatRole_Player player = StartWithPlayer(99);
		UIManager.instance.ShowUI_EquipUpgrade();
		UI_EquipUpgradePanel panel = UIManager.instance.equipUpgradepanel;
		panel.ShowItemUpgradePanel(StaticDataManager.equipmentLib.GetEquipmentById(1018002));
		Assert.True(panel.unlockBTN.activeSelf);
		// 99 soul is short of the unlock price, so the bow type stays locked and no soul is taken.
		panel.BTNCallback_OnUnlock();
		Assert.True(RuntimeDataManager.equipData.GetEquipTypeLocked(ENUM_EquipType.E_Weapon_Bow));
		Assert.Equal(99, player.soul);

		// 100 soul pays the unlock exactly, leaving 0 on the player and in worldData, and the
		// unlock button is hidden.
		player.SetSoul(100);
		panel.BTNCallback_OnUnlock();
		Assert.False(RuntimeDataManager.equipData.GetEquipTypeLocked(ENUM_EquipType.E_Weapon_Bow));
		Assert.Equal(0, player.soul);
		Assert.Equal(0, RuntimeDataManager.worldData.curMainPlayerSoul);
		Assert.False(panel.unlockBTN.activeSelf);
	}

	// what the wheel's prizes (gold, attribute passives, resources) add to
	int Received(CombatRole_Player player)
	{
		// Sums gold, the stacks of temporary and kept passives and every inventory count, so any
		// wheel prize raises it.
		int count = player.gold;
		foreach (RolePassiveItem passive in player.passiveManager.tempPassiveList) count += passive.currentStack;
		foreach (RolePassiveItem passive in player.passiveManager.passiveList) count += passive.currentStack;
		foreach (int itemCount in player.inventory.inventoryDic.Values) count += itemCount;
		return count;
	}

	[Fact]
	public void TheWheelSpinsOncePerOpening()
	{
		CombatRole_Player player = StartWithPlayer(0);
		int before = Received(player);
		UIManager.instance.ShowUI_WheelLottery();
		UIManager.instance.wheelLotteryPanel.BTNCallback_Spin();
		int received = Received(player);
		Assert.True(received > before);
		// A second spin in the same opening adds nothing.
		UIManager.instance.wheelLotteryPanel.BTNCallback_Spin();
		Assert.Equal(received, Received(player));

		// Opening the wheel again allows one more spin.
		UIManager.instance.ShowUI_WheelLottery();
		UIManager.instance.wheelLotteryPanel.BTNCallback_Spin();
		Assert.True(Received(player) > received);
	}
}
