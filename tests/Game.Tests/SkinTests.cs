using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The looks of the player and the NPCs on the start scene's human rig (example/Spine/Player.json): hair styles, hair colour, armour and weapon skins.
public class SkinTests : GameTest
{
	static readonly string[] HairSlots = { "HAIR_BACK", "HAIR_TOP", "HAIR" };
	static readonly string[] ColouredSlots = { "HAIR_BACK", "HAIR_TOP", "HAIR", "EYEBOWS", "BEARD" };

	// the title's start into main home, a zone holding the talent NPC
	CombatRole_Player StartRun()
	{
		BootToTitle();
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			// The talent NPC stands at x 8, away from the player's entrance at x 2, in a zone 40
			// wide.
			CombatField_Zones zone = ZoneBuilder.Build(scene.name, new Rect(0, 0, 40, 10), new Vector2(2, 5));
			ZoneBuilder.AddActiveObject(zone, "AcitveObject/ActiveObject_Talent", new Vector2(8, 5));
			ZoneBuilder.AddLeave(zone, new Vector2(39, 5), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		// Also waits for the combat panel, so the models are dressed before any slot is read.
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive && UIManager.instance.combatfieldPanel.gameObject.activeSelf, 3000), "the run did not start");
		return CombatFieldInfo.instance.mainPlayer;
	}

	static Spine.Slot Slot(ActiveObject_ModelManager model, string name)
	{
		return model.aniController.skeleton.slots.Single(s => s.data.name == name);
	}

	// the name of the attachment the slot shows, null when it shows none
	static string Shown(ActiveObject_ModelManager model, string name)
	{
		Spine.Attachment a = Slot(model, name).Attachment;
		return a == null ? null : a.Name;
	}

	// the hair style's attachments in the hair slots, its colour on the hair, brows and beard, ears as the style says
	static void AssertHair(ActiveObject_ModelManager model, int hairId, Color c)
	{
		// Hair 101001 in HAIR shows "Hair/101001/101001_hairMain"; HAIR_TOP and HAIR_BACK use
		// hairTop and hairBack.
		Assert.Equal(HairSlots.Select(s => "Hair/" + hairId + "/" + hairId + "_" + (s == "HAIR" ? "hairMain" : s == "HAIR_TOP" ? "hairTop" : "hairBack")),
			HairSlots.Select(s => Shown(model, s)));
		foreach (string name in ColouredSlots)
		{
			Spine.Slot slot = Slot(model, name);
			// Only red, green and blue are compared; alpha is not checked.
			Assert.Equal(new[] { c.r, c.g, c.b }, new[] { slot.R, slot.G, slot.B });
		}
		// The EAR slot shows "EAR" only when the hair style's row says so, and nothing otherwise.
		Assert.Equal(StaticDataManager.hairStyleLib.GetHairStyleDataById(hairId).isShowEar ? "EAR" : null, Shown(model, "EAR"));
	}

	// armour 1018003 (skin armor_01 shows mouth, ears and all hair) and the sword 1018001
	static void AssertDefaultEquipment(ActiveObject_ModelManager model)
	{
		// armor_01 shows no helmet, so the Helmet slot is empty.
		Assert.Equal(new[] { "armor_01/torso", "armor_01/head", null, "MOUTH", "HAIR_EAR", "wpn_sword_01001" },
			new[] { "TORSO", "HEAD", "Helmet", "MOUTH 1", "HAIR_EAR", "WEAPON" }.Select(s => Shown(model, s)));
	}

	[Fact]
	public void NewRunDressesThePlayerAndTheNpcAndAContinuedRunKeepsTheSavedHair()
	{
		CombatRole_Player player = StartRun();
		// A new player gets one of the two starting hair styles.
		Assert.Contains(player.hairId, new[] { 101001, 101002 });
		AssertHair(player.modelManager, player.hairId, player.hairColor);
		AssertDefaultEquipment(player.modelManager);

		// the NPC as its settings say: the start scene's weapon and armour, the default hair in white, the weapon's idle animation
		ActiveObject_Talent npc = CombatFieldInfo.instance.curZone.activeObjectList.OfType<ActiveObject_Talent>().Single();
		AssertHair(npc.modelManager, 101001, Color.white);
		AssertDefaultEquipment(npc.modelManager);
		Assert.Equal("Sword_Idle", npc.modelManager.aniController.state.GetCurrent(0).Animation.Name);

		// the hair goes into the save and comes back on the continued run's new player
		Color saved = new Color(0.5f, 0.25f, 0.75f);
		player.SetPlayerHair(101002, saved);
		RuntimeDataManager.SaveCurrentCombatFieldData();
		Engine.Reset();
		player = StartRun();
		Assert.Equal(101002, player.hairId);
		AssertHair(player.modelManager, 101002, saved);
		AssertDefaultEquipment(player.modelManager);
	}

	[Fact]
	public void ArmourAndHairShowAndHideMouthEarsAndHairAsTheirDataSay()
	{
		CombatRole_Player player = StartRun();
		RoleModelManager model = player.modelManager;
		Color c = new Color(0.2f, 0.4f, 0.6f);
		player.SetPlayerHair(101001, c);

		// a helmet that covers the head, mouth, ears, hair and top hair and leaves the back hair out
		model.SetArmorSkin("armor_02", false, false, false, true, false, player.hairId, player.hairColor);
		Assert.Equal(new[] { "armor_02/torso", null, "armor_02/helmet", null, null, null, null, null, "Hair/101001/101001_hairBack", "wpn_sword_01001" },
			new[] { "TORSO", "HEAD", "Helmet", "MOUTH 1", "EAR", "HAIR_EAR", "HAIR", "HAIR_TOP", "HAIR_BACK", "WEAPON" }.Select(s => Shown(model, s)));

		// the armour of the table through the game's equip call: all of it shows again
		player.photonView.RPC("OnEquipArmorNetwork", PhotonTargets.All, 1018003, "", 0f);
		AssertHair(model, 101001, c);
		AssertDefaultEquipment(model);

		// a style without ears hides them and the next style with ears brings them back; a style the table lacks changes nothing
		player.SetPlayerHair(101002, c);
		AssertHair(model, 101002, c);
		player.SetPlayerHair(101001, Color.red);
		AssertHair(model, 101001, Color.red);
		// 999999 is absent from the hair table, so hair, colour and mouth stay as they were.
		player.SetPlayerHair(999999, Color.blue);
		AssertHair(model, 101001, Color.red);
		Assert.Equal("MOUTH", Shown(model, "MOUTH 1"));

		// another weapon takes its attachment in the weapon slot
		player.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, 1018002, "", -999f);
		Assert.Equal("wpn_bow_03002", Shown(model, "WEAPON"));
	}
}
