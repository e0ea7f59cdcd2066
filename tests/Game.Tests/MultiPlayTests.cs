using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MultiPlayTests : GameTest
{
	readonly List<string> loaded = new List<string>();
	readonly List<string> logs = new List<string>();
	/// <summary>
	/// Plain concatenation, so it relies on RuntimeData_PersistentPath ending in a separator.
	/// </summary>
	string SavePath { get { return Config.RuntimeData_PersistentPath + "combatFieldSaveData.txt"; } }
	CombatFieldInfo Field { get { return CombatFieldInfo.instance; } }
	UI_MultiPlay Panel { get { return UIManager.instance.multiPlayPanel; } }

	// the title, then each loaded scene holds a zone with as many exits as its scene row says (one in the main home)
	void BootWithZones()
	{
		BootToTitle();
		// Kept so the refusal message can be checked.
		Application.logMessageReceived += (text, stack, type) => logs.Add(text);
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			// A scene without a row in the scene list, such as the main home, gets one exit and
			// the multiplayer NPC.
			StaticData_SceneItem data = StaticDataManager.sceneLib.sceneList.FirstOrDefault(s => s.scenePath == "Scenes/" + scene.name);
			loaded.Add(scene.name);
			CombatField_Zones zone = ZoneBuilder.Build(scene.name, new Rect(0, 0, 20, 10), new Vector2(2, 5), new Vector2(16, 3), new Vector2(16, 7));
			for (int i = 0; i < (data == null ? 1 : data.exitCount); i++)
			{
				// Exits count from 1: the first at (19, 3), the second at (19, 7).
				ZoneBuilder.AddLeave(zone, new Vector2(19, 3 + 4 * i), i + 1);
			}
			if (data == null) ZoneBuilder.AddActiveObject(zone, "AcitveObject/ActiveObject_MultiPlay", new Vector2(8, 5));
		};
	}

	// a single-player start from the title into the main home, then the pick key at the multiplayer NPC
	void OpenTheRoomAtTheNpc()
	{
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		AssertEntered("MainHome");
		ActiveObject_MultiPlay npc = Field.curZone.activeObjectList.OfType<ActiveObject_MultiPlay>().Single();
		Field.mainPlayer.transform.position = npc.transform.position;
		Engine.Step();
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown(CombatField_Zones.PICK_ORDER);
	}

	// what the guest's client sends to the master
	void GuestSends(string rpc, params object[] args)
	{
		// The local client is the master, so this arrives as the guest's message would.
		MultiPlay_Logic.instance.photonView.RPC(rpc, PhotonTargets.MasterClient, args);
	}

	// the local client has loaded the scene: its loading bar is full, and it stays waiting
	void AssertWaitsAfterLoading(string scene)
	{
		Assert.True(Engine.StepUntil(() => loaded.Contains(scene) && UIManager.instance.loadingPanel.processBar.fillAmount >= 1f, 300), scene + " was not loaded");
		// Sixty more frames show the run is not entered while the guest has not reported loading.
		Engine.Step(60);
		Assert.False(Field.curZone != null && Field.curZone.name == scene);
		Assert.True(UIManager.instance.loadingPanel.gameObject.activeSelf);
	}

	void AssertEntered(string scene)
	{
		Assert.True(Engine.StepUntil(() => Field.isActive && Field.curZone.name == scene, 300), scene + " was not entered");
	}

	// the master starts the run from the room with a guest in it; the guest's client reports the main home loaded
	void StartTogether()
	{
		BootWithZones();
		PhotonNetwork.JoinTestPlayer("Guest");
		UIManager.instance.ShowUI_MultiPlay();
		Panel.ShowMultiPlay_Room();
		Panel.multiPlay_room.BTNCallback_StartMultiPlay();
		AssertWaitsAfterLoading("MainHome");
		GuestSends("Master_OnLoadedMap", "MainHome");
		AssertEntered("MainHome");
	}

	CombatField_ZoneItem_Leave Exit(int idx)
	{
		return Field.curZone.zoneData.leaveZoneList.Single(l => l.selfEntranceIdx == idx);
	}

	// the local player stands at pos; nobody moves out of the zone
	void StandAndStay(Vector2 pos)
	{
		CombatField_Zones zone = Field.curZone;
		Field.mainPlayer.transform.position = new Vector3(pos.x, pos.y, pos.y);
		Engine.Step(10);
		Assert.Same(zone, Field.curZone);
		Assert.True(Field.isActive);
		Assert.False(UIManager.instance.loadingPanel.gameObject.activeSelf);
	}

	AudioSource[] Sounds()
	{
		return Object.FindObjectsOfType<AudioSource>().Where(a => a.name == "SFX_Hit(Clone)").ToArray();
	}

	[Fact]
	public void TheMasterStartsANewRunForTheRoomOnceASecondPlayerJoined()
	{
		BootWithZones();
		File.WriteAllText(SavePath, "{}");
		PhotonNetwork.player.NickName = "Host";
		UIManager.instance.ShowUI_MultiPlay();
		Assert.True(Panel.gameObject.activeSelf);
		Assert.False(UIManager.instance.titlePanel.gameObject.activeSelf);
		Panel.ShowMultiPlay_Status();
		Panel.multiPlay_status.statusText.text = "";
		Engine.Step();
		Assert.Equal("Connecting ... \nJoined", Panel.multiPlay_status.statusText.text);

		Panel.ShowMultiPlay_Room();
		Assert.False(Panel.multiPlay_status.gameObject.activeSelf);
		Assert.Equal(new[] { "Host", "EMPTY" }, new[] { Panel.multiPlay_room.player1Name.text, Panel.multiPlay_room.player2Name.text });
		Assert.True(Panel.multiPlay_room.startBTN.activeSelf);
		Panel.multiPlay_room.BTNCallback_StartMultiPlay(); // refused: alone in the room
		Assert.Contains("Multiplay can't be started below 2 players. Please wait for a player to join.", logs);
		Engine.Step(5);
		Assert.True(Panel.gameObject.activeSelf);
		Assert.True(File.Exists(SavePath));

		PhotonNetwork.JoinTestPlayer("Guest");
		Panel.ShowMultiPlay_Room();
		Assert.Equal("Guest", Panel.multiPlay_room.player2Name.text);
		Panel.multiPlay_room.BTNCallback_StartMultiPlay();
		// Starting a run for two deletes the save, so the run starts new.
		Assert.False(File.Exists(SavePath));
		Assert.NotNull(Field.mainPlayer); // a new run
		AssertWaitsAfterLoading("MainHome");
		GuestSends("Master_OnLoadedMap", "MainHome");
		AssertEntered("MainHome");
		Assert.Equal(new Vector2(2, 5), Field.mainPlayer.positionV2);
	}

	[Fact]
	public void AGuestWhoIsMasterHidesTheStartButtonAndTheLocalClientCannotStart()
	{
		BootWithZones();
		File.WriteAllText(SavePath, "{}");
		// With the guest as master the local client is not master.
		Assert.True(PhotonNetwork.SetMasterClient(PhotonNetwork.JoinTestPlayer("Guest")));
		UIManager.instance.ShowUI_MultiPlay();
		Panel.ShowMultiPlay_Room();
		Assert.False(Panel.multiPlay_room.startBTN.activeSelf);
		Panel.multiPlay_room.BTNCallback_StartMultiPlay();
		Engine.Step(5);
		Assert.True(Panel.gameObject.activeSelf);
		Assert.True(File.Exists(SavePath));
		Assert.Null(Field.mainPlayer);
	}

	[Fact]
	public void TheMasterCountsLoadedPlayersAndPlayersInEachExitAfreshForEachLevel()
	{
		StartTogether();
		StandAndStay(Exit(1).transform.position); // alone in the exit
		GuestSends("Master_OnPlayerMoveIntoLeaveZone", 1);
		string level = StaticDataManager.sceneLib.GetSceneDataById(GameStarter.instance.levelList[0]).scenePath.Substring("Scenes/".Length);
		AssertWaitsAfterLoading(level); // the guest has not loaded it yet
		GuestSends("Master_OnLoadedMap", level);
		AssertEntered(level);

		// the counts of the main home's exit are gone
		StandAndStay(Exit(1).transform.position);
		StandAndStay(new Vector2(10, 5));
		int next = Field.curZone.zoneData.leaveZoneList.First(l => l.leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel).selfEntranceIdx;
		// Exits are numbered 1 and 2, so 3 - next is the other one.
		int other = 3 - next;
		StandAndStay(Exit(next).transform.position);
		GuestSends("Master_OnPlayerMoveIntoLeaveZone", other); // another exit
		StandAndStay(Exit(next).transform.position);
		GuestSends("Master_OnPlayerLeaveLeaveZone", other);
		StandAndStay(new Vector2(10, 5)); // the local player steps out
		GuestSends("Master_OnPlayerMoveIntoLeaveZone", next);
		StandAndStay(new Vector2(10, 5));
		GuestSends("Master_OnPlayerLeaveLeaveZone", next);
		// The count stays at zero rather than going below, so one move-in below makes two players.
		GuestSends("Master_OnPlayerLeaveLeaveZone", next); // nobody left to count down
		StandAndStay(Exit(next).transform.position);
		GuestSends("Master_OnPlayerMoveIntoLeaveZone", next);
		// The main home, the first level and the next one; treasure scenes are not counted.
		Assert.True(Engine.StepUntil(() => loaded.Count(n => !n.Contains("Treasure")) == 3, 300), "the players did not move out together");
	}

	[Fact]
	public void TheOtherRpcsShowABubblePlayASoundScaleTheTimeAndSpawnEquipment()
	{
		StartTogether();
		MultiPlay_Logic logic = MultiPlay_Logic.instance;
		logic.photonView.RPC("ShowBubbleTextForRole", PhotonTargets.All, Field.mainPlayer.photonView.viewID, "Wait for me!");
		// An unknown view id shows nothing, so exactly one bubble is active.
		logic.photonView.RPC("ShowBubbleTextForRole", PhotonTargets.All, 99999, "Nobody");
		UI_Conversation_BubbleItem bubble = UIManager.instance.combatfieldPanel.bubbleConversationManager.GetComponentsInChildren<UI_Conversation_BubbleItem>().Single(b => b.isActive);
		Assert.Equal("Wait for me!", bubble.contentStr.text);

		logic.photonView.RPC("OnNetwork_PlayAudio", PhotonTargets.All, "SFX/SFX_Hit");
		Assert.Single(Sounds());
		Engine.Step();
		Assert.Empty(Sounds());
		// Set back at once: the constructor does not reset IsSFX for later tests.
		Config.IsSFX = false;
		logic.photonView.RPC("OnNetwork_PlayAudio", PhotonTargets.All, "SFX/SFX_Hit");
		Config.IsSFX = true;
		Assert.Empty(Sounds());

		logic.photonView.RPC("OnNetwork_PlayScaleTime", PhotonTargets.All, 0.2f, 1f);
		// Thirty frames make 1 s; still slowed after 25, back to 1 after 31.
		Engine.Step(25);
		Assert.Equal(0.2f, TimeManager.timeScale);
		Assert.Equal(Time.deltaTime * 0.2f, TimeManager.deltaTime, 5);
		Engine.Step(6);
		Assert.Equal(1f, TimeManager.timeScale);

		GuestSends("OnSpawnLootEquipment", 1018002, new Vector3(10, 5, 5), "[ATTR:E_Crit:3]", 2f); // the guest's dropped bow
		LootItem_Equipment bow = Field.curZone.activeObjectList.OfType<LootItem_Equipment>().Single();
		Assert.Equal(new object[] { 1018002, "[ATTR:E_Crit:3]", 2f }, new object[] { bow.itemData.itemId, bow.enchant, bow.lastSkillTime });
		// An unknown item id spawns nothing.
		GuestSends("OnSpawnLootEquipment", 1, new Vector3(10, 5, 5), "", 0f); // no such loot
		Assert.Single(Field.curZone.activeObjectList.OfType<LootItem_Equipment>());
	}

	[Fact]
	public void TheMultiPlayNpcShowsTheRoomOnlineAndItsCloseGoesBackOffline()
	{
		BootWithZones();
		PhotonNetwork.player.NickName = "Host";
		OpenTheRoomAtTheNpc();
		Assert.True(Panel.gameObject.activeSelf && Panel.multiPlay_room.gameObject.activeSelf);
		Assert.False(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		Assert.Equal(new[] { "Host", "EMPTY" }, new[] { Panel.multiPlay_room.player1Name.text, Panel.multiPlay_room.player2Name.text });
		Assert.False(PhotonNetwork.offlineMode);
		// Input is off while the room panel shows.
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown("ACTION_ATTACK"); // input is off
		Assert.False(Field.mainPlayer.roleStateMachine.CurrentState is State_Action);

		PhotonNetwork.JoinTestPlayer("Guest");
		Panel.BTNCallback_OnClose();
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		Assert.False(Panel.gameObject.activeSelf);
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown("ACTION_ATTACK");
		Assert.True(Field.mainPlayer.roleStateMachine.CurrentState is State_Action);
		Assert.True(PhotonNetwork.offlineMode);
		// Closing leaves the room and returns to offline play with only the local player.
		Assert.Single(PhotonNetwork.playerList);
	}

	[Fact]
	public void ARunForTwoIsNotSavedAndASinglePlayerStartAfterItEntersTheMainHome()
	{
		BootWithZones();
		OpenTheRoomAtTheNpc();
		PhotonNetwork.JoinTestPlayer("Guest");
		Panel.ShowMultiPlay_Room();
		Panel.multiPlay_room.BTNCallback_StartMultiPlay();
		AssertWaitsAfterLoading("MainHome");
		GuestSends("Master_OnLoadedMap", "MainHome");
		AssertEntered("MainHome");
		StandAndStay(Exit(1).transform.position);
		GuestSends("Master_OnPlayerMoveIntoLeaveZone", 1);
		AssertWaitsAfterLoading(StaticDataManager.sceneLib.GetSceneDataById(GameStarter.instance.levelList[0]).scenePath.Substring("Scenes/".Length));
		// A run for two writes no save.
		Assert.False(File.Exists(SavePath));

		UIManager.instance.pasuePanel.BTNCallback_Exit();
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		AssertEntered("MainHome");
		Assert.Single(PhotonNetwork.playerList);
	}
}
