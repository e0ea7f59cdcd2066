using System.IO;
using PlayFab;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BootTests : GameTest
{
	// The start scene with its own updater held back, the data already in the persistent folder.
	void BuildStartScene()
	{
		StartScene.Build(StartScene.PrepareServer(serverPath));
		// With the updater component disabled, the test rather than the component decides when the
		// update finishes; the data tables are copied into place directly.
		UIManager.instance.hotUpdatePanel.GetComponent<HotUpdate_AliYun>().enabled = false;
		CopyDataTables();
		Engine.Step();
	}

	void FinishHotUpdateToTitle()
	{
		BuildStartScene();
		UIManager.instance.hotUpdatePanel.OnHotupdateFinished("0_1_1708010000", "01_000_00001", "00_000_00000");
		// The three version strings appear in the panel's version text joined by " / ".
		Assert.Equal("0_1_1708010000 / 01_000_00001 / 00_000_00000", UIManager.instance.hotUpdatePanel.versionText.text);
		Assert.True(Engine.StepUntil(() => UIManager.instance.titlePanel.gameObject.activeSelf, 300), "the title screen did not show");
	}

	CombatRole_Player StartNewRun()
	{
		FinishHotUpdateToTitle();
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		// Two steps after pressing start are enough for the main home to load and the player to
		// exist.
		Engine.Step(2);
		return CombatFieldInfo.instance.mainPlayer;
	}

	[Fact]
	public void HotUpdateFinishedLoadsAllDataAndEndsOnTheTitle()
	{
		FinishHotUpdateToTitle();

		Assert.False(UIManager.instance.hotUpdatePanel.gameObject.activeSelf);
		Assert.False(UIManager.instance.loadingPanel.gameObject.activeSelf);
		Assert.True(DataManager.isInit);
		Assert.Equal(20, StaticDataManager.gameDataList.Count);
		Assert.NotNull(StaticDataManager.sceneLib.GetSceneDataById(101));
		Assert.NotEmpty(Config.INITWEAPONLIST);
		Assert.NotNull(CombatFieldInfo.instance);
		Assert.NotNull(CameraManager.instance);
	}

	[Fact]
	public void StartWithoutSaveBeginsANewRunAtTheMainHome()
	{
		CombatRole_Player player = StartNewRun();

		Assert.NotNull(player);
		Assert.True(PhotonNetwork.offlineMode);
		Assert.Equal("Scenes/MainHome", GameStarter.levelName);
		Assert.True(UIManager.instance.loadingPanel.gameObject.activeSelf);
		Assert.True(UIManager.instance.loadingPanel.mainHomeIcon.activeSelf);
		Assert.Equal("MainHome", Application.loadedLevelName);
		// A new run's gold is the configured start coins plus the player's startCoin, cast to an
		// int.
		Assert.Equal(Config.STARTCOIN + (int)player.startCoin, player.gold);
	}

	[Fact]
	public void StartWithSaveContinuesTheSavedRun()
	{
		CombatRole_Player player = StartNewRun();
		player.SetGold(123);
		player.SetSoul(45);
		RuntimeDataManager.SaveCurrentCombatFieldData();
		// Gold and soul are zeroed after saving, so the 123 and 45 checked below can only come
		// from the save.
		player.SetGold(0);
		player.SetSoul(0);
		// This is the level the save holds; continuing must load that level's scene path.
		int savedLevel = GameStarter.instance.levelList[GameStarter.instance.curlevelIdx];

		UIManager.instance.ShowUI_Title();
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		Engine.Step(2);

		// Continuing keeps the same player object rather than making a new one.
		Assert.Same(player, CombatFieldInfo.instance.mainPlayer);
		Assert.Equal(123, player.gold);
		Assert.Equal(45, player.soul);
		Assert.Equal(StaticDataManager.sceneLib.GetSceneDataById(savedLevel).scenePath, GameStarter.levelName);
	}

	[Fact]
	public void DisabledInputStopsThePlayerAndIgnoresTheMovePad()
	{
		CombatRole_Player player = StartNewRun();
		UIManager.instance.ShowUI_CombatField();
		UI_Controller_Input_MovePad movepad = UIManager.instance.combatfieldPanel.inputPanel.movepad;
		UIManager.instance.combatfieldPanel.inputPanel.tutorial_move_attack.SetActive(false); // as the scene holds it
		PointerEventData touch = new PointerEventData(null);
		touch.position = new Vector2(300, 300);
		movepad.OnPointerDown(touch);
		// The same event is moved 200 pixels right of where it went down, and after one step the
		// pad steers the player right.
		touch.position = new Vector2(500, 300);
		Engine.Step();
		Assert.Equal(Vector2.right, player.curMoveDir);

		// Turning input off zeroes the direction at once and keeps it zero on the next step while
		// the touch is still held; turning it back on lets the held touch steer right again.
		PlayerInput.DisableInput();
		Assert.Equal(Vector2.zero, player.curMoveDir);
		Engine.Step();
		Assert.Equal(Vector2.zero, player.curMoveDir);

		PlayerInput.EnableInput();
		Engine.Step();
		Assert.Equal(Vector2.right, player.curMoveDir);
	}

	[Fact]
	public void LogCatcherCountsEachMessageOnceByKind()
	{
		Engine.BuildSceneObject<LogCather>("LogCather");
		Debug.Log("loaded");
		Debug.Log("loaded");
		Debug.LogWarning("slow");
		Debug.LogError("broken");

		// Two identical logs become one entry with a count of 2, while the warning and the error
		// go to their own lists and the error carries a stack trace.
		LogCather.LogItem log = LogCather.instance.logOutput.Find(l => l.log == "loaded");
		Assert.Equal(2, log.count);
		Assert.Single(LogCather.instance.logOutput.FindAll(l => l.log == "loaded"));
		Assert.Equal("slow", Assert.Single(LogCather.instance.warningOutput).log);
		LogCather.LogItem error = Assert.Single(LogCather.instance.errorOutput);
		Assert.Equal("broken", error.log);
		Assert.False(string.IsNullOrEmpty(error.stack));
	}

	[Fact]
	public void FailedLoginIsShownAndTriedAgainUntilTheUpdateStarts()
	{
		BuildStartScene();
		string titleId = PlayFabSettings.TitleId;
		// With no title id the login fails, and its failure text is shown after two steps.
		PlayFabSettings.TitleId = null;
		UIManager.instance.ShowUI_Login();
		Engine.Step(2);
		Assert.Equal(StaticDataManager.languageLib.GetLanaguage("uiText_Login_Failed"), UIManager.instance.loginPanel.infoText.text);

		// Restoring the title id lets a later retry succeed, which shows when the hot-update log
		// changes to its version-check text within 200 steps.
		PlayFabSettings.TitleId = titleId;
		string checking = StaticDataManager.languageLib.GetLanaguage("uiText_Hotupdate_loadingVerUrl");
		Assert.True(Engine.StepUntil(() => HotUpdate.instance.logLabel.text == checking, 200), "the login was not tried again");
	}
}
