/*
 * Covers pausing, the log views, the finish screen and the failed screen inside a started run.
 * StartRun boots to the title, hooks scene loading so each loaded scene gets a 20 by 10 zone with
 * music named after the scene and an exit at (19, 5), starts the game and waits until the combat
 * field is active and the HUD shows. The Hud, Pause and Finish properties read UIManager on every
 * access. SavePath names the run's save file, whose absence after a finish or restart shows the
 * saved run was cleared.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseFinishTests : GameTest
{
	UI_CombatField Hud { get { return UIManager.instance.combatfieldPanel; } }
	UI_Pause Pause { get { return UIManager.instance.pasuePanel; } }
	UI_Finished Finish { get { return UIManager.instance.finishePanel; } }
	/// <summary>
	/// Built by string concatenation, so RuntimeDataManager's persistent path must end with a
	/// separator.
	/// </summary>
	string SavePath { get { return Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt"; } }
	string Lang(string key) { return StaticDataManager.languageLib.GetLanaguage(key); }

	// a run into a plain zone with its music (each loaded scene holds one)
	CombatRole_Player StartRun()
	{
		BootToTitle();
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			CombatField_Zones zone = ZoneBuilder.Build(scene.name, new Rect(0, 0, 20, 10), new Vector2(2, 5));
			// Giving the zone a music path lets BGMManager play it; the pause test checks it is
			// playing.
			zone.bgmPath = "Audio/BGM/BGM_" + scene.name;
			ZoneBuilder.AddLeave(zone, new Vector2(19, 5), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive && Hud.gameObject.activeSelf, 3000), "the run did not start");
		return CombatFieldInfo.instance.mainPlayer;
	}

	// the texts of the active log lines made from the template, with their colours
	static (string text, Color color)[] Lines(GameObject template)
	{
		// Every active Image under the template's parent except the template itself is one log
		// line; each gives its first child Text's text and its Image colour, in hierarchy order,
		// which the tests read as errors, then warnings, then logs.
		return template.transform.parent.GetComponentsInChildren<Image>().Where(i => i.gameObject.activeSelf && i.gameObject != template)
			.Select(i => (i.GetComponentInChildren<Text>().text, i.color)).ToArray();
	}

	[Fact]
	public void PauseStopsTimeKeepsTheSettingsAndExitsToTheTitle()
	{
		CombatRole_Player player = StartRun();
		AudioSource music = BGMManager.instance.bgmSource;
		Assert.True(music.isPlaying);
		// The player keeps moving right, so unchanged x after ten paused steps shows that time
		// stopped.
		player.OnUpdateMoveDir(Vector2.right);
		Hud.OnBTNCallback_Pause();
		Assert.True(Pause.gameObject.activeSelf);
		Assert.False(Hud.gameObject.activeSelf);
		float x = player.x;
		Engine.Step(10);
		Assert.Equal(x, player.x);
		// Defaults before any change: music and effects on and a movable pad.
		Assert.True(Pause.bgmToggle.isOn);
		Assert.Equal(Pause.toggle_on, Pause.sfxToggleImage.sprite);
		Assert.False(Pause.lockPadImage.gameObject.activeSelf);
		Assert.Equal(Lang("uiText_Pause_MoveableMovePad"), Pause.movepadText.text);

		// The Config flags are static, so the finally block restores them for later tests even
		// when an assertion fails.
		try
		{
			Pause.BTNCallback_OnToggle_BGM(false);
			Pause.BTNCalblack_OnToggle_SFX(false);
			Pause.BTNCallback_OnToggle_StaticMovePad(true);
			Assert.Equal(new[] { false, false, true }, new[] { Config.IsMusic, Config.IsSFX, Config.IsStaticMovePad });
			Assert.Equal(Pause.toggle_off, Pause.bgmToggleImage.sprite);
			Assert.Equal(Pause.toggle_off, Pause.sfxToggleImage.sprite);
			Assert.True(Pause.lockPadImage.gameObject.activeSelf);
			Assert.Equal(Lang("uiText_Pause_StaticMovePad"), Pause.movepadText.text);
			// The mute takes effect on the next step, not at the toggle call.
			Engine.Step();
			Assert.True(music.mute);

			Pause.BTNCallback_OnClose();
			Assert.True(Hud.gameObject.activeSelf);
			Assert.False(Pause.gameObject.activeSelf);
			Engine.Step(10);
			// The held direction carries on once the pause closes.
			Assert.True(player.x > x, "the run did not go on");

			Hud.OnBTNCallback_Pause(); // opened again, it shows the settings kept
			Assert.Equal(new[] { false, false, true }, new[] { Pause.bgmToggle.isOn, Pause.sfxToggle.isOn, Pause.movePadToggle.isOn });
			Assert.Equal(Pause.toggle_off, Pause.bgmToggleImage.sprite);
			Assert.Equal(Lang("uiText_Pause_StaticMovePad"), Pause.movepadText.text);
		}
		finally
		{
			Config.IsMusic = Config.IsSFX = true;
			Config.IsStaticMovePad = false;
		}

		// The zone is kept so its removal can be checked after exiting.
		CombatField_Zones zone = CombatFieldInfo.instance.curZone;
		Pause.BTNCallback_Exit();
		// Exiting resets the time scale to 1, clears the move direction and turns off being hit.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Vector2.zero, player.curMoveDir);
		Assert.False(player.roleStatus.canBeHit.curStatus);
		Assert.False(music.isPlaying);
		Assert.True(UIManager.instance.titlePanel.gameObject.activeSelf);
		Assert.False(Pause.gameObject.activeSelf);
		Engine.Step();
		// Unity's == reports a destroyed object as null, which holds only after the step that
		// follows the exit.
		Assert.True(zone == null, "the zone was left in place");
		// On the title the attack key leaves the player idle.
		Hud.inputPanel.BTNCallback_OnKeyDown("ACTION_ATTACK"); // input is off
		Assert.Equal(player.roleStateMachine.idleState, player.roleStateMachine.CurrentState);
		UIManager.instance.titlePanel.BTNCallback_OnStartGame(); // a new run can begin
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive && Hud.gameObject.activeSelf, 3000), "no new run");
	}

	[Fact]
	public void AfterExitTheContinuedRunsPlayerTakesHits()
	{
		CombatRole_Player player = StartRun();
		CombatField_Zones home = CombatFieldInfo.instance.curZone;
		// Standing on the exit at (19, 5) loads the next level.
		player.transform.position = new Vector3(19, 5, 5);
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive && CombatFieldInfo.instance.curZone != home, 300), "the level was not entered");
		Hud.OnBTNCallback_Pause();
		Pause.BTNCallback_Exit();
		// Starting again from the title resumes the saved run at level 1, not the main home.
		UIManager.instance.titlePanel.BTNCallback_OnStartGame(); // the saved run goes on
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive && Hud.gameObject.activeSelf, 3000), "the run did not go on");
		Assert.Equal(1, GameStarter.instance.curlevelIdx); // the saved level, not the main home

		float hp = player.roleAttr.curHP;
		// A damage value of -10 lowers HP by 10, so the player can be hit again even though the
		// exit had turned that off.
		player.TakeDamage(-10, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.left, false, true);
		Assert.Equal(hp - 10, player.roleAttr.curHP);
	}

	[Fact]
	public void LogViewsListEachCaughtMessageOnceInItsColour()
	{
		StartRun();
		// One error and the same warning twice; the counts are read after, so they also hold
		// messages caught during boot.
		Debug.LogError("broken");
		Debug.LogWarning("slow");
		Debug.LogWarning("slow");
		LogCather log = LogCather.instance;
		int errors = log.errorOutput.Count, warnings = log.warningOutput.Count, logs = log.logOutput.Count;

		// The second pass expects the same number of lines, so showing the view again reuses its
		// line objects.
		for (int shown = 0; shown < 2; shown++) // shown again, the lines are reused, not added
		{
			UIManager.instance.BTNCallback_ShowLog();
			Assert.True(UIManager.instance.logShowPanel.activeSelf);
			var lines = Lines(UIManager.instance.logTextPrefab);
			Assert.Equal(errors + warnings + logs, lines.Length);
			Assert.All(lines.Take(errors), l => Assert.Equal(new Color(1, 0.5921569f, 0.5921569f, 1), l.color));
			Assert.All(lines.Skip(errors).Take(warnings), l => Assert.Equal(new Color(1, 0.972549f, 0.5803922f, 1), l.color));
			// The repeated warning becomes one line with its count, formatted as message + "[" +
			// count + "]\n\n" + stack.
			Assert.Single(lines, l => l.text.StartsWith("slow[2]\n\n"));
			Assert.Single(lines, l => l.text.StartsWith("broken[1]\n\n"));
			Assert.Equal(lines.Skip(errors + warnings).Select(l => l.text), log.logOutput.Select(l => l.log + "[" + l.count + "]\n\n" + l.stack));
			UIManager.instance.BTNCallback_CloseLog();
			Assert.False(UIManager.instance.logShowPanel.activeSelf);
		}

		Hud.OnBTNCallback_Pause();
		// The pause log view shows only the plain logs at first; the warning and error buttons
		// switch it to those lists.
		Pause.BTNCallback_ShowLog();
		Assert.True(Pause.logPanel.activeSelf);
		Assert.Equal(logs, Lines(Pause.logTextPrefab).Length);
		Pause.BTNCallback_ShowLogWarning();
		Assert.Equal(log.warningOutput.Select(l => l.log + "[" + l.count + "]\n\n" + l.stack), Lines(Pause.logTextPrefab).Select(l => l.text));
		Pause.BTNCallback_ShowLogError();
		Assert.StartsWith("broken[1]\n\n", Lines(Pause.logTextPrefab).Last().text);
		Assert.Equal(errors, Lines(Pause.logTextPrefab).Length);
		Pause.BTNCallback_CloseLog();
		Assert.False(Pause.logPanel.activeSelf);
	}

	[Fact]
	public void FinishShowsTheRunSavesItAndRestarts()
	{
		CombatRole_Player player = StartRun();
		int resource = StaticDataManager.lootItemLib.itemList_resource[0].itemId;
		int had = RuntimeDataManager.resouceItemData.GetResourceCount(resource);
		// Three of the first resource and one of item 1015001 give loot icons "3" and "1" and an
		// inventory count of 4.
		player.inventory.AddItem(resource, 3);
		player.inventory.AddItem(1015001, 1);
		player.passiveManager.AddPassiveById(3020001, 1, false);
		// Of the three passives, the attribute boost is left out of the finish list, so the count
		// reads 2.
		player.passiveManager.AddPassiveById(3012000, 1, false); // an attribute boost: not listed
		player.passiveManager.AddPassiveById(3020002, 1, false); // the revive, not used
		RuntimeDataManager.combatFieldData.OnMainplayerGetSoul(12);
		player.SetSoul(player.soul + 12);
		RuntimeDataManager.combatFieldData.UnlockEquip(1018002);
		RuntimeDataManager.combatFieldData.UnlockPassive(3020002);
		RuntimeDataManager.combatFieldData.OnPlayerKillRole(2001);
		// Saving the run first gives the finish a save file to delete.
		RuntimeDataManager.SaveCurrentCombatFieldData();

		Hud.ShowVictoryPanel();
		Assert.True(Finish.gameObject.activeSelf);
		Assert.False(Hud.inputPanel.gameObject.activeSelf);
		Assert.Equal(Lang("uiText_Finish_victory"), Finish.finishText.text);
		Assert.Equal(new[] { "3", "1" }, Finish.lootItemRoot.GetComponentsInChildren<UI_LootItemIcon>().Select(i => i.storageCountText.text));
		Assert.Equal("4", Finish.inventoryCountText.text);
		Assert.Equal("12", Finish.soulText.text);
		Assert.Equal("2", Finish.passiveCountText.text);
		Assert.Equal(new[] { Des(3020001), Des(3020002) }, PassiveDes());
		Assert.False(Finish.inventoryDetailPanelGO.activeSelf);
		Finish.OnBTNCallback_OpenInventory();
		Assert.True(Finish.inventoryDetailPanelGO.activeSelf);
		Finish.OnBTNCallback_CloseInventory();
		Assert.False(Finish.inventoryDetailPanelGO.activeSelf);
		Finish.OnBTNCallback_OpenPassiveList();
		Assert.True(Finish.passivePanelGO.activeSelf);
		Finish.OnBTNCallback_ClosePassiveList();
		Assert.False(Finish.passivePanelGO.activeSelf);

		// The finish removed the run save and cleared the run's kill records.
		Assert.False(File.Exists(SavePath));
		Assert.Empty(RuntimeDataManager.combatFieldData.kdData);
		// Reloading shows the unlocks, the 3 resources and the soul were stored, and that the kill
		// became a record with 1 experience.
		RuntimeDataManager.InitRuntimeData(); // what the player's data files hold
		Assert.False(RuntimeDataManager.equipData.GetEquipLocked(1018002));
		Assert.False(RuntimeDataManager.passiveData.GetPassiveLocked(3020002));
		Assert.Equal(had + 3, RuntimeDataManager.resouceItemData.GetResourceCount(resource));
		Assert.Equal(player.soul, RuntimeDataManager.worldData.curMainPlayerSoul);
		Assert.Equal(1, RuntimeDataManager.worldData.GetKDDataByRoleId(2001).killCount);
		Assert.True(RuntimeDataManager.worldData.isFinishNormalLevels); // a victory counts the kills as experience, this run's too
		Assert.Equal(1, RuntimeDataManager.worldData.GetKDDataByRoleId(2001).exp);

		// Restarting hides the finish screen, brings back input, clears the loot icons and starts
		// a new run with an empty inventory and no passives.
		Finish.OnBTNCallback_Restart();
		Assert.False(Finish.gameObject.activeSelf);
		Assert.True(Hud.inputPanel.gameObject.activeSelf);
		Assert.Empty(Finish.lootItemRoot.GetComponentsInChildren<UI_LootItemIcon>());
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive && Hud.gameObject.activeSelf, 3000), "no new run");
		Assert.Empty(player.inventory.inventoryDic);
		Assert.Empty(player.passiveManager.passiveList);

		// a defeat in the new run lists only its own passive
		player.passiveManager.AddPassiveById(3012000, 1, false);
		player.passiveManager.AddPassiveById(3020001, 1, false);
		Hud.ShowFailedPanel();
		// One step passes before the failed texts are read.
		Engine.Step();
		Assert.Equal(Lang("uiText_Finish_failed"), Finish.finishText.text);
		Assert.Equal("1", Finish.passiveCountText.text);
		Assert.Equal(new[] { Des(3020001) }, PassiveDes());
	}

	string Des(int passiveId)
	{
		// Takes the description from the main player's current passives; First throws if that
		// passive is gone, so it is called while the passive is still held.
		return CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList.First(p => p.passiveData.passiveId == passiveId).passiveData.passiveDes;
	}

	string[] PassiveDes()
	{
		// Descriptions of the finish screen's passive list, in hierarchy order.
		return Finish.detail_PassiveRoot.GetComponentsInChildren<UI_PlayerInfo_Detail_PassiveItem>().Select(p => p.passiveDesText.text).ToArray();
	}

	[Fact]
	public void FailedPanelBringsTheControllerBackAndStartsANewRun()
	{
		CombatRole_Player player = StartRun();
		// A UI_Failed is built for the test, and the inventory, gold and hidden input panel set
		// the state its restart clears.
		UI_Failed failed = Engine.BuildSceneObject<UI_Failed>("FailedPanel");
		player.inventory.AddItem(1013001, 2);
		player.SetGold(0);
		Hud.inputPanel.gameObject.SetActive(false); // as the failed screen shows
		RuntimeDataManager.SaveCurrentCombatFieldData();

		// Restarting hides the panel, shows input, deletes the run save and starts a run with the
		// same player object, an empty inventory, gold of STARTCOIN plus startCoin, and the zone
		// named "MainHome".
		failed.OnBTNCallback_Restart();
		Assert.False(failed.gameObject.activeSelf);
		Assert.True(Hud.inputPanel.gameObject.activeSelf);
		Assert.False(File.Exists(SavePath));
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive && Hud.gameObject.activeSelf, 3000), "no new run");
		Assert.Same(player, CombatFieldInfo.instance.mainPlayer);
		Assert.Empty(player.inventory.inventoryDic);
		Assert.Equal(Config.STARTCOIN + (int)player.startCoin, player.gold);
		Assert.Equal("MainHome", CombatFieldInfo.instance.curZone.name);
	}
}
