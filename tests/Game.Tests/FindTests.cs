/*
 * Runs whole games from the title screen into a level zone that each test fills, then checks how
 * zone objects behave when a player meets them: chests and their loot rolls, shop stands, ad-gated
 * chests and items, lockers with blockers, ground loot, secret items and the YeMing giver.
 * StartLevel hooks the scene load so the test's builder runs before the run starts, then stores
 * the main player and zone in fields that Find, Pick and Bubble read. Pick presses the same
 * input-panel button a player uses, and time moves only through Engine.Step and StepUntil, so each
 * delayed effect is awaited for a bounded number of frames.
 */
using System.Linq;
using EnumDefine;
using UnityEngine;
using Xunit;

public class FindTests : GameTest
{
	/// <summary>
	/// Set by StartLevel once the run has started; Find, Pick and the tests read it, so StartLevel
	/// must run first.
	/// </summary>
	CombatRole_Player player;
	CombatField_Zones zone;

	// the title's start into a level zone that `build` fills as its scene would
	void StartLevel(System.Action<CombatField_Zones> build)
	{
		BootToTitle();
		// Subscribed before the start button is pressed, so the zone already holds the test's
		// objects when the level scene loads. Every zone is 40 x 10 with the player start at (2,
		// 5) and a leave point at (39, 5), added before build runs.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			CombatField_Zones z = ZoneBuilder.Build("Level", new Rect(0, 0, 40, 10), new Vector2(2, 5));
			ZoneBuilder.AddLeave(z, new Vector2(39, 5), 1);
			build(z);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		// Up to 3000 frames for the combat panel to show; a timeout fails the test with this
		// message instead of reading a half-started run.
		Assert.True(Engine.StepUntil(() => UIManager.instance.combatfieldPanel.gameObject.activeSelf, 3000), "the run did not start");
		// Read only after the panel shows, because the run sets the main player and current zone
		// while it starts.
		player = CombatFieldInfo.instance.mainPlayer;
		zone = CombatFieldInfo.instance.curZone;
	}

	// a shop stand of the scene: its single item is put there when the zone starts
	static SceneEdit_StartManager AddShop(CombatField_Zones z, Vector2 pos)
	{
		SceneEdit_StartManager shop = Engine.BuildSceneObject<SceneEdit_StartManager>("Shop");
		shop.transform.SetParent(z.transform);
		// Depth copies pos.y, as the player positions set in these tests do (z equal to y).
		shop.transform.position = new Vector3(pos.x, pos.y, pos.y);
		return shop;
	}

	/// <summary>
	/// Returns the idx-th object of type T in zone list order, so Find&lt;T&gt;(1) is the second
	/// one added. ElementAt throws when fewer than idx + 1 exist, which fails the test at that
	/// call.
	/// </summary>
	T Find<T>(int idx = 0) where T : ActiveObject_Base
	{
		return zone.activeObjectList.OfType<T>().ElementAt(idx);
	}

	// the main player walks to the object and presses the pick button
	void Pick(ActiveObject_Base obj)
	{
		// Objects may not be pickable at once, so this waits up to 100 frames for isActive. The
		// player is then moved onto the object and one frame is stepped so the zone can choose its
		// current object.
		Assert.True(Engine.StepUntil(() => obj.isActive, 100), "not active");
		player.transform.position = obj.transform.position;
		Engine.Step();
		// Confirms the press below targets obj and not another object nearby.
		Assert.Equal(obj, zone.curActiveObject);
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown(CombatField_Zones.PICK_ORDER);
	}

	void Kill(CombatRole role)
	{
		// Repeats a melee hit sized by the role's current max HP until isDie is set, so a role
		// that outlives one hit is still killed.
		while (!role.isDie)
		{
			role.TakeDamage(-role.roleAttr.curMaxHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, true, true);
		}
	}

	string Bubble()
	{
		// Pooled bubbles can stay in the hierarchy while inactive, so only active ones count. The
		// text of the last one is returned, or null when none shows.
		return UIManager.instance.combatfieldPanel.bubbleConversationManager.GetComponentsInChildren<UI_Conversation_BubbleItem>().Where(b => b.isActive).Select(b => b.contentStr.text).LastOrDefault();
	}

	[Fact]
	public void PlacedChestRollsItsEntrysLootToppedUpToEightWithGoldAndHerbs()
	{
		StartLevel(z => ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_Chest_01", new Vector2(10, 5)));
		ActiveObject_Chest chest = Find<ActiveObject_Chest>();
		Assert.Equal(Config.CHEST_LOOTID_NORMAL_02, chest.lootId);
		// Loot entries are (item id, count) pairs, so y summed gives the number of items.
		int total = chest.lootList.Sum(l => (int)l.y);
		Assert.True(total >= 8);
		// Example: if the rolled entry gives 5 items, 3 of item 1011001 are appended for a total
		// of 8 with that item last. A roll already at 8 or more gets none, so the exact total is
		// checked only when the item appears.
		if (chest.lootList.Any(l => l.x == 1011001)) // entry 1802 never rolls herbs: they are the top-up, after its gold
		{
			Assert.Equal(8, total);
			Assert.Equal(1011001, chest.lootList.Last().x);
		}
	}

	[Fact]
	public void TheZonesLastEnemyLeavesAChestBesideThePlayerAndASecondByTheDoubleChestChance()
	{
		StartLevel(z =>
		{
			// AI is off so the enemies stand where placed and do not fight back during the kills.
			ZoneBuilder.AddEnemy(z, 2001, 2000001, new Vector2(12, 5)).isAiWorking = false;
			ZoneBuilder.AddEnemy(z, 2001, 2000001, new Vector2(14, 5)).isAiWorking = false;
		});
		// A chance of 100 lets the test wait for the second chest instead of hoping for it.
		player.doubleChest = 100;
		CombatRole[] enemies = zone.roleList.Where(r => r.roleId == 2001).ToArray();
		Kill(enemies[0]);
		// No chest after the first kill: only the zone's last enemy leaves one.
		Assert.Empty(zone.activeObjectList.OfType<ActiveObject_Chest>());
		Kill(enemies[1]);
		ActiveObject_Chest chest = Find<ActiveObject_Chest>();
		Assert.Equal(Config.CHEST_LOOTID_NORMAL_02, chest.lootId);
		// The chest lies 2 to 3 units from the player, toward the last enemy. With the player at
		// (2, 5) and that enemy at (14, 5), it lies between about x 4 and x 5 on y 5.
		Vector2 offset = (Vector2)chest.transform.position - player.positionV2;
		Assert.InRange(offset.magnitude, 2f, 3f);
		Assert.True(Vector2.Dot(offset.normalized, (enemies[1].positionV2 - player.positionV2).normalized) > 0.99f);
		// The second chest is not spawned with the first, so up to 30 frames are allowed for it.
		Assert.True(Engine.StepUntil(() => zone.activeObjectList.OfType<ActiveObject_Chest>().Count() == 2, 30), "no second chest");
	}

	[Fact]
	public void ABossLeavesTheBossChestWhosePassiveGoesBackToThePoolWhenLeftUnopened()
	{
		StartLevel(z => ZoneBuilder.AddEnemy(z, 2901, 2900001, new Vector2(20, 5)).isAiWorking = false);
		Kill(zone.roleList.Single(r => r.roleId == 2901));
		ActiveObject_Chest chest = Find<ActiveObject_Chest>();
		Assert.Equal(Config.CHEST_LOOTID_BOSS, chest.lootId);
		// Unlike the normal chest placed by the player, the boss chest lies where the boss stood,
		// (20, 5).
		Assert.Equal(new Vector2(20, 5), (Vector2)chest.transform.position);
		// Finds the one loot entry whose item type is passive; Single fails if the boss chest
		// rolled none or more than one.
		StaticData_LootItem passive = StaticDataManager.lootItemLib.GetLootItemById((int)chest.lootList.Single(l => StaticDataManager.lootItemLib.GetLootItemById((int)l.x).itemType == ENUM_ItemType.E_Passive).x);
		// Once rolled, the passive is out of the available list, so no other roll can give it
		// while the chest waits.
		Assert.DoesNotContain(passive, RuntimeDataManager.combatFieldData.okPassiveList);
		// Disposing the zone with the chest still shut returns its passive to the list.
		zone.ZoneDispose();
		Assert.Contains(passive, RuntimeDataManager.combatFieldData.okPassiveList);
	}

	[Fact]
	public void AdChestOpensForItsSoulPriceWithTheAdShownUnavailable()
	{
		StartLevel(z => ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_Chest_01", new Vector2(10, 5)));
		ActiveObject_Chest chest = Find<ActiveObject_Chest>();
		// The chest built from the prefab is not an ad chest until this is set.
		chest.isAdChest = true; // as the scene sets it
		int lootCount = chest.lootList.Sum(l => (int)l.y);
		// The price shown below is 10, so paying from 15 should leave 5.
		player.SetSoul(15);
		Pick(chest);
		UI_AdActiveObject_Confirm panel = UIManager.instance.adConfirmPanel;
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("10", panel.soulPriceText.text);
		// GameTest starts with no ad available, so the panel shows the disabled ad view.
		Assert.True(panel.adDisableGO.activeSelf);
		Assert.False(panel.adEnableGO.activeSelf);
		panel.ONBTNCallback_PaySoul();
		Assert.Equal(5, player.soul);
		Assert.False(chest.isActive);
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		// Each unit of loot spills as its own LootItem, so the target is the summed count, awaited
		// for up to 100 frames.
		Assert.True(Engine.StepUntil(() => zone.activeObjectList.OfType<LootItem>().Count() == lootCount, 100), "the chest's loot did not spill");
	}

	[Fact]
	public void AdChestOpensWhenAReadyAdIsWatched()
	{
		StartLevel(z => ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_Chest_01", new Vector2(10, 5)));
		ActiveObject_Chest chest = Find<ActiveObject_Chest>();
		chest.isAdChest = true;
		// With an ad available, the panel offers the enabled watch button.
		Vungle.SetAdAvailableForTest(true);
		Pick(chest);
		UI_AdActiveObject_Confirm panel = UIManager.instance.adConfirmPanel;
		Assert.True(panel.adEnableGO.activeSelf);
		panel.ONBTNCallback_WatchAD();
		Assert.True(Engine.StepUntil(() => !chest.isActive, 20), "the watched ad did not open the chest");
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);
		// Watching costs nothing: the soul the run starts with is untouched.
		Assert.Equal(0, player.soul);
	}

	[Fact]
	public void AdChestStaysShutWithTooLittleSoulOrAnAdThatNeverStarts()
	{
		StartLevel(z => ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_Chest_01", new Vector2(10, 5)));
		ActiveObject_Chest chest = Find<ActiveObject_Chest>();
		chest.isAdChest = true;
		// One below the price of 10, so paying must be refused.
		player.SetSoul(9);
		Pick(chest);
		UI_AdActiveObject_Confirm panel = UIManager.instance.adConfirmPanel;
		panel.ONBTNCallback_PaySoul();
		Assert.Equal(9, player.soul);
		Assert.True(chest.isActive);
		Assert.Equal("Not enough souls.", Bubble());
		Assert.True(UIManager.instance.combatfieldPanel.gameObject.activeSelf);

		// Second attempt through the ad path, with no ad available.
		Pick(chest);
		panel.ONBTNCallback_WatchAD();
		Assert.True(panel.loadingRoot.activeSelf);
		// After 290 frames the panel still waits; the 20 that follow must end the wait, so the
		// watch times out between frames 291 and 310.
		Engine.Step(290);
		Assert.True(panel.gameObject.activeSelf);
		Assert.True(Engine.StepUntil(() => UIManager.instance.combatfieldPanel.gameObject.activeSelf, 20), "the watch did not time out");
		Assert.True(chest.isActive);

		// Opening the loading view directly must also give up and return to the combat panel
		// within 310 frames.
		UIManager.instance.ShowUI_AdLoading(chest);
		Assert.True(Engine.StepUntil(() => UIManager.instance.combatfieldPanel.gameObject.activeSelf, 310), "the loading did not time out");
		Assert.True(chest.isActive);
	}

	[Fact]
	public void AdInitWaitsForAnAdWithoutHoldingTheGame()
	{
		bool ready = false;
		// The flag turns true only when the game logs this exact text.
		Application.logMessageReceived += (text, stack, type) => ready |= text == "Advertise is ready!";
		BootToTitle();
		// The title screen is reached while ads are not ready, so starting the game does not wait
		// for them.
		Assert.False(ready);
		UnityEngine.Advertisements.Advertisement.SetReadyForTest(true);
		// One frame after ads turn ready, the waiting check logs the message.
		Engine.Step();
		Assert.True(ready);
	}

	[Fact]
	public void AdSingleItemIsBoughtForHalfItsGoldPriceInSoul()
	{
		// isAd is set inside the builder so it is in place before the stand puts its item out.
		StartLevel(z => AddShop(z, new Vector2(10, 5)).isAd = true);
		ActiveObject_SingleItem item = Find<ActiveObject_SingleItem>();
		Assert.True(item.adGo.activeSelf);
		Assert.False(item.priceGo.activeSelf);
		// Integer division rounds down: a gold price of 25 gives a soul price of 12.
		int price = item.itemData.goldPrice / 2;
		player.SetSoul(price);
		Pick(item);
		Assert.Equal(price.ToString(), UIManager.instance.adConfirmPanel.soulPriceText.text);
		UIManager.instance.adConfirmPanel.ONBTNCallback_PaySoul();
		Assert.Equal(0, player.soul);
		Assert.False(item.isActive);
		// The stand's item type is not fixed here, so it may end up as either the weapon or the
		// armor.
		Assert.Contains(item.itemData.itemId, new[] { player.equipManager.weaponData.equipId, player.equipManager.armorData.equipId });
	}

	[Fact]
	public void ALevelWithAChestAndTwoWeaponStandsLoadsWithTwoDifferentWeapons()
	{
		StartLevel(z =>
		{
			ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_Chest_01", new Vector2(5, 5));
			// Both stands draw from the same weapon pool. The chest checks that loading still
			// succeeds with both kinds of object, and the stands must not pick the same weapon.
			AddShop(z, new Vector2(10, 5)).randomItemStr = "[E_EquipWPN:10]";
			AddShop(z, new Vector2(20, 5)).randomItemStr = "[E_EquipWPN:10]";
		});
		Assert.True(CombatFieldInfo.instance.isActive);
		Assert.Single(zone.activeObjectList.OfType<ActiveObject_Chest>());
		ActiveObject_SingleItem first = Find<ActiveObject_SingleItem>(), second = Find<ActiveObject_SingleItem>(1);
		Assert.Equal(ENUM_ItemType.E_EquipWPN, first.itemData.itemType);
		Assert.NotEqual(first.itemData.itemId, second.itemData.itemId);
	}

	[Fact]
	public void SingleItemsSellForGoldOrSoulAtThePlayersDiscount()
	{
		StartLevel(z =>
		{
			AddShop(z, new Vector2(10, 5)).randomItemStr = "[E_EquipWPN:10]";
			SceneEdit_StartManager soulShop = AddShop(z, new Vector2(20, 5));
			soulShop.randomItemStr = "[E_EquipArmor:10]";
			soulShop.isGoldPrice = false;
			CombatFieldInfo.instance.mainPlayer.shopDiscount = 50;
		});
		ActiveObject_SingleItem goldItem = Find<ActiveObject_SingleItem>(), soulItem = Find<ActiveObject_SingleItem>(1);
		int goldPrice = goldItem.itemData.goldPrice / 2, soulPrice = soulItem.itemData.soulPrice / 2;
		Assert.Equal(goldPrice.ToString(), goldItem.priceText.text);
		// One gold short: the purchase is refused, leaving gold and item as they were.
		player.SetGold(goldPrice - 1);
		Pick(goldItem);
		Assert.Equal(goldPrice - 1, player.gold);
		Assert.True(goldItem.isActive);

		player.SetGold(goldPrice);
		Engine.Step();
		Pick(goldItem);
		Assert.Equal(0, player.gold);
		// The stand stays and shows "SOLD" where its price was.
		Assert.Equal("SOLD", goldItem.priceText.text);
		player.SetSoul(soulPrice);
		Pick(soulItem);
		Assert.Equal(0, player.soul);
		Assert.False(soulItem.isActive);
		// The gold stand gave the weapon and the soul stand the armor, each going to its own
		// equipment slot.
		Assert.Equal(goldItem.itemData.itemId, player.equipManager.weaponData.equipId);
		Assert.Equal(soulItem.itemData.itemId, player.equipManager.armorData.equipId);
	}

	[Fact]
	public void LockerOpensWithAKeyAndLowersItsBlocker()
	{
		SceneObject_Blocker blocker = null;
		StartLevel(z =>
		{
			blocker = Engine.BuildSceneObject<SceneObject_Blocker>("Blocker");
			// The blocker is placed under the locker so the locker can control it.
			blocker.transform.SetParent(ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_Locker", new Vector2(10, 5)).transform);
		});
		ActiveObject_Locker locker = Find<ActiveObject_Locker>();
		// While the locker is shut, the blocker's body part is in the zone's blocker list.
		Assert.Contains(blocker.bodyPart, zone.blockerList);
		Pick(locker);
		Assert.Equal("You need a key.", Bubble());
		// A refused opening also spawns the locked sound effect.
		Assert.NotNull(GameObject.Find("SFX_ActiveObject_Locked_01(Clone)"));
		Assert.True(locker.isActive);

		// A single key: opening must use it up, leaving 0.
		player.SetKey(1);
		Engine.Step();
		Pick(locker);
		Assert.Equal(0, player.key);
		Assert.False(locker.isActive);
		Assert.False(blocker.isBlocking);
		Assert.DoesNotContain(blocker.bodyPart, zone.blockerList);
	}

	[Fact]
	public void ClickLootWaitsForThePickButtonAndEquipmentKeepsItsEnchantAndSkillTime()
	{
		StartLevel(z => { });
		// AddLoot adds to the zone's list at once, so Find can reach the item on the next line.
		CombatFieldInfo.instance.AddLoot(1016001, 1, new Vector2(10, 5));
		LootItem potion = Find<LootItem>();
		Assert.True(Engine.StepUntil(() => potion.isActive, 100));
		player.transform.position = potion.transform.position;
		// Five frames standing on the item do not take it, because this kind of loot waits for the
		// pick button.
		Engine.Step(5);
		Assert.True(potion.isActive); // touching does not pick it
		Pick(potion);
		// Picking it applies buff 1301 to the player.
		Assert.Contains(player.buffManager.buffList, b => b.buffData.buffId == 1301);

		string oldEnchant = player.equipManager.wpnEnchant;
		// The dropped equipment carries an enchant string and a last skill time of 3.5, and both
		// must pass to the player.
		CombatFieldInfo.instance.AddLootEquipment(StaticDataManager.lootItemLib.GetLootItemById(1018002), new Vector2(20, 5), "[ATTR:E_BaseATK:2]", 3.5f);
		LootItem_Equipment bow = Find<LootItem_Equipment>();
		Pick(bow);
		Assert.Equal(1018002, player.equipManager.weaponData.equipId);
		Assert.Equal("[ATTR:E_BaseATK:2]", player.equipManager.wpnEnchant);
		Assert.Contains(player.roleStateMachine.actionStates, a => a.lastSkillTime == 3.5f);
		// The weapon the player held before, item 1018001, is dropped into the zone within 10
		// frames, keeping the enchant the player had on it.
		Assert.True(Engine.StepUntil(() => zone.activeObjectList.OfType<LootItem_Equipment>().Any(e => e.itemData.itemId == 1018001), 10));
		Assert.Equal(oldEnchant, zone.activeObjectList.OfType<LootItem_Equipment>().Single(e => e.itemData.itemId == 1018001).enchant);
	}

	[Fact]
	public void SecretItemStaysHiddenUntilFound()
	{
		StartLevel(z => { });
		foreach (int id in new[] { 1017002, 1016001, 1017002 })
		{
			// x moves 8 further for each object already in the list, so the three drops lie apart
			// and Pick cannot catch a neighbour.
			CombatFieldInfo.instance.AddLoot(id, 1, new Vector2(10 + 8 * zone.activeObjectList.Count, 5));
		}
		UI_Controller_Input input = UIManager.instance.combatfieldPanel.inputPanel;
		LootItem first = Find<LootItem>(), potion = Find<LootItem>(1), second = Find<LootItem>(2);
		Pick(first);
		// While the secret item is unfound, the hint names it "???"; picking it grants passive
		// 3020002.
		Assert.Equal("???", input.lootObjName.text);
		Assert.Contains(player.passiveManager.passiveList, p => p.passiveData.passiveId == 3020002);
		Pick(potion);
		Pick(second);
		// After the first copy is taken, the second shows its real name and the secret eye.
		Assert.Equal(second.itemData.itemName, input.lootObjName.text);
		Assert.True(input.secretEye.activeSelf);

		// without an item the hint keeps what it shows
		input.ShowPickItemBTN(second.transform.position);
		Assert.Equal(second.itemData.itemName, input.lootObjName.text);
	}

	[Fact]
	public void YeMingGivesTheHeartOnceThenTalks()
	{
		StartLevel(z => ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_YeMing", new Vector2(10, 5)));
		ActiveObject_YeMing yeMing = Find<ActiveObject_YeMing>();
		Pick(yeMing);
		Assert.Equal("Take this heart. It will keep you alive.", Bubble());
		// The first talk drops exactly one item 1069901.
		Assert.Single(zone.activeObjectList.OfType<LootItem>(), l => l.itemData.itemId == 1069901);
		// The player stands on the drop, so it is taken up within 100 frames; its passive may land
		// in either the temporary or the permanent list.
		Assert.True(Engine.StepUntil(() => player.passiveManager.tempPassiveList.Concat(player.passiveManager.passiveList).Any(p => p.passiveData.passiveId == 3990001), 100), "the heart was not picked up");

		Pick(yeMing);
		// Later talks pick one of three conversation lines and drop nothing more.
		Assert.Contains(Bubble(), Enumerable.Range(1, 3).Select(i => StaticDataManager.languageLib.GetLanaguage("uiText_YeMing_Conversation" + i)));
		Assert.Empty(zone.activeObjectList.OfType<LootItem>());
	}
}
