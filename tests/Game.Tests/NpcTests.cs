/*
 * Drives each home NPC end to end through the real UI. StartHome boots to the title and hooks
 * scene loading so the started scene gets a built zone holding one active object per entry in
 * Npcs, then waits for the combat HUD. Activate puts the main player on an NPC, steps one frame so
 * the zone makes it current, and presses the pick key. AssertOpen and AssertClosed then check the
 * panel, the HUD and whether an attack still reaches the player. Several tests finish with
 * RuntimeDataManager.InitRuntimeData, so they check what was stored, not only in-memory values.
 */
using System.IO;
using System.Linq;
using EnumDefine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NpcTests : GameTest
{
	/// <summary>
	/// Each name is joined into the prefab path "AcitveObject/ActiveObject_" + name in StartHome,
	/// and its index sets the x position: Talent at 4, EquipUpgrade at 7, up to MultiPlay at 4 + 3
	/// * 7 = 25.
	/// </summary>
	static readonly string[] Npcs = { "Talent", "EquipUpgrade", "PassiveUpgrade", "MonsterLib", "RentPet", "Donate", "Language", "MultiPlay" };
	/// <summary>
	/// Assigned only by StartHome from CombatFieldInfo.instance.mainPlayer; Activate, InputEnabled
	/// and the tests read it, so StartHome must run first or they act on null.
	/// </summary>
	CombatRole_Player player;

	// the title's start into main home, a zone holding every NPC, 3 apart from x = 4; the main player holds `soul`
	void StartHome(int soul)
	{
		BootToTitle();
		// The handler is added after BootToTitle, so it runs for scenes loaded from then on,
		// including the one the start button loads; this method never removes it.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			// A 40 by 10 zone named "MainHome" with the player's start at (2, 5), left of the
			// first NPC at x = 4.
			CombatField_Zones zone = ZoneBuilder.Build("MainHome", new Rect(0, 0, 40, 10), new Vector2(2, 5));
			for (int i = 0; i < Npcs.Length; i++) ZoneBuilder.AddActiveObject(zone, "AcitveObject/ActiveObject_" + Npcs[i], new Vector2(4 + 3 * i, 5));
			ZoneBuilder.AddLeave(zone, new Vector2(39, 5), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		// The run counts as started once the HUD panel is active; the wait gives up at 3000 and
		// fails with the message.
		Assert.True(Engine.StepUntil(() => UIManager.instance.combatfieldPanel.gameObject.activeSelf, 3000), "the run did not start");
		player = CombatFieldInfo.instance.mainPlayer;
		// Soul is set on the player and in worldData alike, so panels that charge the player and
		// reads of curMainPlayerSoul after a reload start from the same amount.
		player.SetSoul(soul);
		RuntimeDataManager.worldData.SetCurSoul(soul, true);
	}

	// what the UI scene holds and StartScene does not yet: the confirm panel closed, each passive item's five stars in their frames
	T Npc<T>() where T : ActiveObject_Base
	{
		// Single throws when the current zone holds none, or more than one, object of type T, so
		// each NPC type used with it must appear exactly once.
		return CombatFieldInfo.instance.curZone.activeObjectList.OfType<T>().Single();
	}

	// the main player walks to the NPC and presses the pick button
	T Activate<T>() where T : ActiveObject_Base
	{
		T npc = Npc<T>();
		// Standing on the NPC and stepping one frame lets the zone choose it as curActiveObject,
		// which the assertion checks before the pick key is sent.
		player.transform.position = npc.transform.position;
		Engine.Step();
		Assert.Equal(npc, CombatFieldInfo.instance.curZone.curActiveObject);
		// The pick key goes through the input panel as a button press would; the NPC then opens
		// its panel or shows a bubble.
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown(CombatField_Zones.PICK_ORDER);
		return npc;
	}

	// whether the attack button reaches the main player
	bool InputEnabled()
	{
		// Reports whether the attack key put the player into State_Action, then waits up to 100
		// for the idle state and 30 more steps, so the next call starts from idle; with input
		// blocked the player never leaves idle and the wait passes at once.
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown("ACTION_ATTACK");
		bool attacks = player.roleStateMachine.CurrentState is State_Action;
		Assert.True(Engine.StepUntil(() => player.roleStateMachine.IsInState(player.roleStateMachine.idleState), 100));
		Engine.Step(30);
		return attacks;
	}

	/// <summary>
	/// An open panel hides the HUD and keeps the attack key from reaching the player; InputEnabled
	/// steps frames, so this check takes time.
	/// </summary>
	void AssertOpen(MonoBehaviour panel)
	{
		Assert.True(panel.gameObject.activeSelf);
		Assert.False(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		Assert.False(InputEnabled());
	}

	/// <summary>
	/// The mirror of AssertOpen: panel hidden, HUD shown and the attack key acting again.
	/// </summary>
	void AssertClosed(MonoBehaviour panel)
	{
		Assert.False(panel.gameObject.activeSelf);
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		Assert.True(InputEnabled());
	}

	string Bubble()
	{
		// Text of the last active bubble item under the HUD's bubble manager, or null when none is
		// active; tests compare it to fixed English strings.
		return UIManager.instance.combatfieldPanel.bubbleConversationManager.GetComponentsInChildren<UI_Conversation_BubbleItem>().Where(b => b.isActive).Select(b => b.contentStr.text).LastOrDefault();
	}

	[Fact]
	public void AnotherRoleOpensNothing()
	{
		StartHome(1000);
		// A second role placed at x = 4, on the first NPC; each NPC's OnRoleActive is then called
		// with it directly instead of through the pick key.
		CombatRole other = CombatFieldUtils.CreateCombatRole(2001, 2000001, 2001, 1, new Vector2(4, 5), ENUM_TeamType.E_Ally, new Vector2[0]);
		// Iterating a copy keeps the loop valid if a handler changes activeObjectList.
		foreach (ActiveObject_Base npc in CombatFieldInfo.instance.curZone.activeObjectList.ToArray())
		{
			npc.OnRoleActive(other);
		}
		// No NPC reacted to the other role: the HUD stays, no bubble shows and input still reaches
		// the player.
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		Assert.Null(Bubble());
		Assert.True(InputEnabled());
	}

	[Fact]
	public void TalentNpcOpensTheTalentScreenWhoseLearningIsSaved()
	{
		// 25 soul; learning talent map 1501 leaves 15 after the reload, so it costs 10, matching
		// PanelTests.
		StartHome(25);
		Activate<ActiveObject_Talent>();
		UI_TalentPanel panel = UIManager.instance.talentPanel;
		AssertOpen(panel);
		// The index of map 1501 in talentMapList is used as the index into the buttons under
		// talentMapRoot, so those buttons must follow the list's order.
		int idx = System.Array.FindIndex(StaticDataManager.talentMapLib.talentMapList, m => m.talentMapId == 1501);
		panel.talentMapRoot.GetComponentsInChildren<Button>()[idx].onClick.Invoke(); // a click on its icon
		// The selected talent's name must head the name text shown after the icon click.
		Assert.StartsWith(StaticDataManager.talentLib.GetTalentById(StaticDataManager.talentMapLib.talentMapList[idx].talentId).talentName, panel.talentNameText.text);
		panel.OnBTNCallback_LearnTalent();
		panel.BTNCallback_OnClose();
		AssertClosed(panel);

		// Reloading runtime data from storage shows the level and the spent soul were saved, not
		// only held in memory.
		RuntimeDataManager.InitRuntimeData();
		Assert.Equal(1, RuntimeDataManager.talentData.GetTalentLv(1501));
		Assert.Equal(15, RuntimeDataManager.worldData.curMainPlayerSoul);
	}

	[Fact]
	public void EquipUpgradeNpcOpensTheUpgradeScreenWhoseUpgradeIsSaved()
	{
		StartHome(0);
		// One unit of resource 1013001 pays the first upgrade of equipment 1018001; the reload
		// finds it used up, at 0.
		RuntimeDataManager.resouceItemData.AddResource(1013001, 1);
		Activate<ActiveObject_EquipUpgrade>();
		UI_EquipUpgradePanel panel = UIManager.instance.equipUpgradepanel;
		AssertOpen(panel);
		// The equipment is chosen by calling the panel directly, with no list click.
		panel.ShowItemUpgradePanel(StaticDataManager.equipmentLib.GetEquipmentById(1018001));
		panel.BTNCallback_OnUpgrade();
		panel.BTNCallback_OnClose();
		AssertClosed(panel);

		RuntimeDataManager.InitRuntimeData();
		Assert.Equal(1, RuntimeDataManager.equipData.GetEquipLevel(1018001));
		Assert.Equal(0, RuntimeDataManager.resouceItemData.GetResourceCount(1013001));
	}

	[Fact]
	public void PassiveUpgradeNpcShowsTheItemPassivesAndUpgradesAnUnlockedOneWithTheSoulUpToItsStars()
	{
		// 49 soul is one short of the first level's price, shown below as "49/50".
		StartHome(49);
		RuntimeDataManager.resouceItemData.AddResource(1013001, 6);
		RuntimeDataManager.resouceItemData.AddResource(1013002, 3);
		Activate<ActiveObject_PassiveUpgrade>();
		UI_PassiveUpgradePanel panel = UIManager.instance.passiveUpgradePanel;
		AssertOpen(panel);
		// Inactive slots in passiveItemList are left out; the two active ones are passives 3020001
		// and 3020002 in that order.
		UI_PassiveUpgrade_Item[] items = panel.passiveItemList.Where(i => i.gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { 3020001, 3020002 }, items.Select(i => i.curData.passiveId));
		// A locked passive shows one '?' per character of its name, so a four-letter name reads
		// "????".
		Assert.Equal(new string('?', items[1].curData.passiveName.Length), items[1].passiveNameText.text); // locked: its name hidden
		// At level 0 the first three stars of the unlocked passive are off.
		Assert.Equal(new[] { false, false, false }, items[0].passiveStarList.Take(3).Select(s => s.gameObject.activeSelf));

		// The locked passive opens no confirm panel, and the unlocked one shows no can-upgrade
		// icon while soul is short.
		items[1].OnBTNCalback_ConfirmUpgrade(); // locked: no upgrade panel
		Assert.False(panel.passiveUpgradeConfirmPanel.activeSelf);
		Assert.False(items[0].canUpgradeIcon.gameObject.activeSelf);
		items[0].OnBTNCalback_ConfirmUpgrade();
		Assert.Equal("49/50", panel.upgradePriceText.text);
		panel.BTNCallback_OnUpgrade(); // refused: 50 soul needed
		Assert.Equal(0, RuntimeDataManager.passiveData.GetPassiveLevel(3020001));
		panel.BTNCallback_OnCloseUpgradePanel();
		// Soul is raised on the player only; the reload still finds 1000 - 300 = 700, so the
		// upgrade stores the player's remaining soul, not the 49 first put in worldData.
		player.SetSoul(1000);
		// Prices rise by level: 50, then 100, then 150, for 300 in all.
		for (int level = 1; level <= 3; level++)
		{
			items[0].OnBTNCalback_ConfirmUpgrade();
			Assert.True(panel.passiveUpgradeConfirmPanel.activeSelf);
			panel.BTNCallback_OnUpgrade();
			Assert.Equal(level, RuntimeDataManager.passiveData.GetPassiveLevel(3020001));
			Engine.Step(30); // the star's animation
		}
		Assert.Equal(1000 - 50 - 100 - 150, player.soul);
		Assert.True(items[0].passiveStarList[2].gameObject.activeSelf);
		// At level 3 the confirm panel shows the max-level text and hides the upgrade button.
		items[0].OnBTNCalback_ConfirmUpgrade();
		Assert.True(panel.maxLevelText.gameObject.activeSelf);
		Assert.False(panel.passiveUpgradeBTN.activeSelf);
		panel.BTNCallback_OnCloseUpgradePanel();
		panel.BTNCallback_OnClose();
		AssertClosed(panel);

		RuntimeDataManager.InitRuntimeData();
		Assert.Equal(3, RuntimeDataManager.passiveData.GetPassiveLevel(3020001));
		Assert.Equal(0, RuntimeDataManager.resouceItemData.GetResourceCount(1013001));
		Assert.Equal(700, RuntimeDataManager.worldData.curMainPlayerSoul);
	}

	[Fact]
	public void MonsterLibraryOfAFreshInstallShowsUnknownMonstersThenTheirKillsAndLevels()
	{
		StartHome(0);
		// No kill records exist before any run.
		Assert.Empty(RuntimeDataManager.worldData.kdData); // a fresh install: no records
		Activate<ActiveObject_MonsterLib>();
		UI_MonsterLib_Manager panel = UIManager.instance.monsterLibPanel;
		AssertOpen(panel);
		// Only slots in use count, one per role with isShowInLib set.
		UI_MonsterLib_Item[] items = panel.itemList.Where(i => i.isUsing).ToArray();
		Assert.Equal(StaticDataManager.roleLib.roleList.Count(r => r.isShowInLib), items.Length);
		Assert.All(items, i => Assert.Equal("???", i.roleNameText.text));
		Assert.Equal("0", items[0].killCountText.text);
		panel.OnBTNCallback_ShowRule();
		Assert.True(panel.ruleGO.activeSelf);
		panel.OnBTNCallback_HideRule();
		Assert.False(panel.ruleGO.activeSelf);
		panel.BTNCallback_Close();
		AssertClosed(panel);

		// a run's record as the finish screen hands it over: 6 kills of the skeleton, 1 death by it
		RuntimeDataManager.worldData.isFinishNormalLevels = true;
		RuntimeDataManager.worldData.UpdateKDData(new System.Collections.Generic.List<RuntimeData_WorldData_KDData> { new RuntimeData_WorldData_KDData { roleId = 2001, killCount = 6, bekilledCount = 1 } });
		// Saving and reloading makes the library read the record from storage.
		RuntimeDataManager.worldData.SaveRuntimeData();
		RuntimeDataManager.InitRuntimeData();
		Activate<ActiveObject_MonsterLib>();
		// The item is found by its kill count "6", so the test needs no slot index.
		UI_MonsterLib_Item skeleton = panel.itemList.Single(i => i.isUsing && i.killCountText.text == "6");
		Assert.Equal(StaticDataManager.roleLib.GetRoleItemById(2001).roleName, skeleton.roleNameText.text);
		Assert.Equal("1", skeleton.bekilledCountText.text);
		Assert.Equal("Lv.2", skeleton.roleLevelText.text); // 5 kills make level 2

		// kills that give no experience leave the level where the experience puts it
		panel.BTNCallback_Close();
		// With the flag false the 10 kills add to the count, 6 + 10 = 16, but no experience, so
		// the level stays at Lv.2; no reload happens here, so the library reads in-memory data.
		RuntimeDataManager.worldData.isFinishNormalLevels = false;
		RuntimeDataManager.worldData.UpdateKDData(new System.Collections.Generic.List<RuntimeData_WorldData_KDData> { new RuntimeData_WorldData_KDData { roleId = 2001, killCount = 10 } });
		Activate<ActiveObject_MonsterLib>();
		Assert.Equal("Lv.2", panel.itemList.Single(i => i.isUsing && i.killCountText.text == "16").roleLevelText.text);
	}

	[Fact]
	public void RentingAPetTakesItsPriceAndThePetFollowsThePlayer()
	{
		StartHome(49);
		Activate<ActiveObject_RentPet>();
		UI_RentPetManager panel = UIManager.instance.rentPetPanel;
		AssertOpen(panel);
		// 49 soul is under the price, so no pet is made and the panel stays open.
		panel.petItemList[0].OnBTNCallback_Buy(); // the price is 50
		Assert.Empty(player.petList);
		Assert.True(panel.gameObject.activeSelf);
		// 60 soul pays the 50 price and leaves 10; the pet joins petList and becomes followPetId,
		// and the panel closes.
		player.SetSoul(60);
		panel.petItemList[0].OnBTNCallback_Buy();
		Assert.Equal(10, player.soul);
		CombatRole pet = player.petList.Single();
		Assert.Equal(3001, pet.roleId);
		Assert.Equal(3001, player.followPetId);
		AssertClosed(panel);

		// The player jumps to x = 30, and within 600 the pet must come closer than 3 units.
		player.transform.position = new Vector3(30, 5, 5);
		Assert.True(Engine.StepUntil(() => Vector2.Distance(pet.positionV2, player.positionV2) < 3, 600), "the pet did not follow");

		// With a pet already out, the NPC answers with a bubble and opens no panel.
		Activate<ActiveObject_RentPet>();
		Assert.Equal("You already have a pet.", Bubble());
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
	}

	[Fact]
	public void DonatingIsRefusedUnpaidAndRewardsSoulOnlyWhenPaid()
	{
		StartHome(0);
		// With donating off, the NPC only answers with a bubble and input keeps working.
		Config.CANDONATE = false;
		Activate<ActiveObject_Donate>();
		Assert.Equal("Maybe next time.", Bubble());
		Assert.True(InputEnabled());

		Config.CANDONATE = true;
		Activate<ActiveObject_Donate>();
		UI_Donate panel = UIManager.instance.donatePanel;
		AssertOpen(panel);
		panel.productItemList[0].GetComponent<Button>().onClick.Invoke();
		// Two steps let the purchase result come back before the panel and bubble are checked.
		Engine.Step(2);
		AssertClosed(panel);
		// While the store reports unpaid, a product click closes the panel with the same refusal
		// bubble and grants no soul.
		Assert.Equal("Maybe next time.", Bubble());
		Assert.Equal(0, player.soul);

		// Once paid, the click grants 100 soul, which the reload shows was saved.
		Store.AppStore.SetPaidForTest(true);
		Activate<ActiveObject_Donate>();
		panel.productItemList[0].GetComponent<Button>().onClick.Invoke();
		Engine.Step(2);
		Assert.Equal("Thank you for your support!", Bubble());
		Assert.Equal(100, player.soul);
		RuntimeDataManager.InitRuntimeData();
		Assert.Equal(100, RuntimeDataManager.worldData.curMainPlayerSoul);
	}

	[Fact]
	public void ChoosingALanguageSwitchesTheTextsAndTheNextStartKeepsIt()
	{
		StartHome(0);
		// The label is built inactive and activated only after its key and parent are set, so
		// LanguageInitUtils fills the Text with the key already in place; in English it reads "You
		// need a key.".
		GameObject go = new GameObject("Label");
		go.SetActive(false);
		Text label = go.AddComponent<Text>();
		go.AddComponent<LanguageInitUtils>().languageKey = "uiText_System_NoKey";
		go.transform.SetParent(UIManager.instance.combatfieldPanel.transform);
		go.SetActive(true);
		Assert.Equal("You need a key.", label.text);
		Activate<ActiveObject_Language>();
		AssertOpen(UIManager.instance.languagePanel);
		UIManager.instance.languagePanel.BTNCallback_ChangeLanguage("E_ZHCN");
		AssertClosed(UIManager.instance.languagePanel);
		// Switching the language updates the live label and the language lookup at once.
		Assert.Equal("你需要一把钥匙。", label.text);
		Assert.Equal("灵魂不足。", StaticDataManager.languageLib.GetLanaguage("uiText_System_NotEnoughSoul"));
		// The choice is stored as the enum name in language.txt under persistentPath.
		Assert.Equal("E_ZHCN", File.ReadAllText(Path.Combine(persistentPath, "language.txt")));

		// After the reset the language is forced to E_EN before booting, so finding E_ZHCN again
		// shows the boot reads the stored file.
		Engine.Reset();
		Config.USERLANGUAGE = ENUM_Lanaguage.E_EN;
		BootToTitle();
		Assert.Equal(ENUM_Lanaguage.E_ZHCN, Config.USERLANGUAGE);
	}
}
