/*
 * Tests the combat HUD's controls against a live run. StartRun builds a 40-wide zone with an idle
 * skeleton, the talent NPC and an exit, then keeps the player and zone in fields for each test.
 * Touch makes pointer events, and a test moves touch.position between steps because the move pad
 * reads the held pointer each frame. OnScreen maps a world point into the HUD's coordinates
 * through the combat camera, so a test can check where a hint or panel is drawn. WalkTo teleports
 * the player and steps once so proximity hints refresh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ControllerTests : GameTest
{
	/// <summary>
	/// The position the tests expect for a panel that is not shown, far off screen.
	/// </summary>
	static readonly Vector2 Hidden = Vector2.one * 10000;
	UI_Controller_Input Controls { get { return UIManager.instance.combatfieldPanel.inputPanel; } }
	CombatRole_Player player;
	CombatField_Zones zone;

	// a run into a zone with an idle skeleton at x = 6, the talent NPC at x = 20, the exit at its end
	void StartRun()
	{
		BootToTitle();
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			CombatField_Zones z = ZoneBuilder.Build("Zone", new Rect(0, 0, 40, 10), new Vector2(2, 5));
			ZoneBuilder.AddEnemy(z, 2001, 2000001, new Vector2(6, 5)).isAiWorking = false;
			ZoneBuilder.AddActiveObject(z, "AcitveObject/ActiveObject_Talent", new Vector2(20, 5));
			ZoneBuilder.AddLeave(z, new Vector2(39, 5), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive, 3000), "the run did not start");
		player = CombatFieldInfo.instance.mainPlayer;
		zone = CombatFieldInfo.instance.curZone;
	}

	static PointerEventData Touch(float x, float y)
	{
		// The event has no EventSystem; only its position is read by the controls.
		PointerEventData touch = new PointerEventData(null);
		touch.position = new Vector2(x, y);
		return touch;
	}

	static Vector2 Anchored(Component c)
	{
		return c.GetComponent<RectTransform>().anchoredPosition;
	}

	// where the HUD shows a point of the world
	static Vector2 OnScreen(Vector3 world)
	{
		// Projects through the combat camera and then converts the screen point into the HUD's
		// anchored space.
		return UIUtils.InputPosToScreenPos(CameraManager.instance.combatCamera.WorldToScreenPoint(world));
	}

	void WalkTo(Vector2 pos)
	{
		// z is set equal to y, matching how positions are placed in this zone.
		player.transform.position = new Vector3(pos.x, pos.y, pos.y);
		Engine.Step();
	}

	[Fact]
	public void PlayerWalksWithThePadToTheSkeletonAndStrikesIt()
	{
		StartRun();
		CombatRole skeleton = zone.roleList.Single(r => r.roleId == 2001);
		PointerEventData touch = Touch(300, 300);
		// The pointer goes down at (300, 300) and is then dragged 100 to the right while still
		// held, which walks the player right.
		Controls.movepad.OnPointerDown(touch);
		touch.position = new Vector2(400, 300);
		Assert.True(Engine.StepUntil(() => player.x > 5, 100), "the player did not walk");
		Assert.Equal(player.roleStateMachine.runState, player.roleStateMachine.CurrentState);
		Controls.movepad.OnPointerUp(touch);
		Engine.Step();
		float x = player.x;
		// Five steps after release the player has not moved, so the pad's move stops at once.
		Engine.Step(5);
		Assert.Equal(x, player.x);
		Assert.True(player.roleStateMachine.IsInState(player.roleStateMachine.idleState));

		float hp = skeleton.roleAttr.curHP;
		Controls.mainBTNKey.OnPointerDown(touch);
		Controls.mainBTNKey.OnPointerUp(touch);
		// The tap swings immediately; the skeleton at x = 6 is in reach after the walk past x = 5.
		Assert.IsType<State_Action>(player.roleStateMachine.CurrentState);
		Assert.True(skeleton.roleAttr.curHP < hp, "the strike did not land");
	}

	[Fact]
	public void AHeldAttackKeyPlaysTheCombosSecondSwingAndATapOnlyTheFirst()
	{
		StartRun();
		PointerEventData touch = Touch(300, 300);
		// Reads the name of the animation playing on track 0 of the player's model.
		string Anim() => player.modelManager.aniController.state.GetCurrent(0).Animation.Name;
		Controls.mainBTNKey.OnPointerDown(touch);
		Assert.Equal("Attack_01", Anim());
		// While the key is still held, the combo carries on into its second swing.
		Assert.True(Engine.StepUntil(() => Anim() == "Attack_02", 100), "the combo stopped");
		Controls.mainBTNKey.OnPointerUp(touch);
		Assert.True(Engine.StepUntil(() => player.roleStateMachine.IsInState(player.roleStateMachine.idleState), 100));

		// At one step per 1/30 s (15 steps make the slash's 0.5 s below), this waits 2 s.
		Engine.Step(60); // the cooldown
		Controls.mainBTNKey.OnPointerDown(touch);
		Controls.mainBTNKey.OnPointerUp(touch);
		bool second = false;
		// The |= keeps note of any frame that played Attack_02 before the player went idle, so the
		// tap must end without it.
		Assert.True(Engine.StepUntil(() => (second |= Anim() == "Attack_02") || player.roleStateMachine.IsInState(player.roleStateMachine.idleState), 100));
		Assert.False(second);
	}

	[Fact]
	public void ActionKeysFollowTheWeaponsSkillsAndFillAsTheirCooldownRuns()
	{
		StartRun();
		UI_Controller_Input_Key attack = Controls.mainBTNKey, skill = Controls.action2BTNKey;
		// The sword's attack key shows the slash icon, and the second key does not yet show the
		// arrow.
		Assert.Equal("skill_slash", attack.cooldownImage.sprite.name); // the sword's
		Assert.NotSame(UIUtils.GetSkillIconSprite("skill_arrow"), skill.cooldownImage.sprite);
		Engine.Step();
		Assert.Equal(1f, attack.cooldownImage.fillAmount);
		attack.OnPointerDown(Touch(0, 0));
		Engine.Step();
		// Right after the press the cooldown image is nearly empty, and it refills over the
		// cooldown.
		Assert.InRange(attack.cooldownImage.fillAmount, 0f, 0.2f);
		Engine.Step(15); // the slash's 0.5 s
		Assert.Equal(1f, attack.cooldownImage.fillAmount);

		// a bow: its shot goes to the second key, the first sends nothing it holds
		player.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, 1018002, "", 0f);
		Assert.Null(attack.cooldownImage.sprite);
		Assert.Same(UIUtils.GetSkillIconSprite("skill_arrow"), skill.cooldownImage.sprite);
		Assert.True(Engine.StepUntil(() => player.roleStateMachine.IsInState(player.roleStateMachine.idleState), 100));
		skill.OnPointerDown(Touch(0, 0));
		// The second key's press now starts ACTION_SKILL.
		Assert.Equal("ACTION_SKILL", ((State_Action)player.roleStateMachine.CurrentState).actionName);
	}

	[Fact]
	public void MovePadFollowsTheFingerOrStaysAndTiltsTheMoveByTheHandle()
	{
		StartRun();
		UI_Controller_Input_MovePad pad = Controls.movepad;
		RectTransform handle = pad.movementHandlerGO.GetComponent<RectTransform>();
		PointerEventData touch = Touch(200, 200);
		pad.OnPointerDown(touch);
		// In follow mode the pad's centre and handle jump to where the finger went down.
		Assert.Equal(new Vector2(200, 200), pad.rectTrans.anchoredPosition);
		Assert.Equal(new Vector2(200, 200), handle.anchoredPosition);
		// An offset of 30 gives a direction of 0.5, so the handle's reach is 60.
		touch.position = new Vector2(230, 200); // half the handle's reach
		Engine.Step(3);
		Assert.Equal(new Vector2(0.5f, 0), player.curMoveDir);
		Assert.Equal(new Vector2(230, 200), handle.anchoredPosition);
		float x = player.x;
		Engine.Step();
		float halfStep = player.x - x;
		Assert.True(halfStep > 0);
		// An offset of 200 is clamped to 60, so the handle sits at (200, 260) with a direction of
		// (0, 1).
		touch.position = new Vector2(200, 400); // beyond its reach: held at the rim
		Engine.Step();
		Assert.Equal(new Vector2(0, 1), player.curMoveDir);
		Assert.Equal(new Vector2(200, 260), handle.anchoredPosition);
		float y = player.y;
		Engine.Step();
		// A full tilt moves twice as far per step as the half tilt, to 4 decimal places.
		Assert.Equal(2 * halfStep, player.y - y, 4);
		pad.OnPointerUp(touch);
		Assert.Equal(Vector2.zero, player.curMoveDir);
		// On release, the pad and handle both return to (320, 280) and the player stops.
		Assert.Equal(new Vector2(320, 280), pad.rectTrans.anchoredPosition);
		Assert.Equal(new Vector2(320, 280), handle.anchoredPosition);
		y = player.y;
		Engine.Step(2);
		Assert.Equal(y, player.y);

		// The static mode is switched on only inside try, and finally turns it off again, because
		// the setting is shared and would leak into other tests.
		Config.IsStaticMovePad = true;
		try
		{
			touch.position = new Vector2(380, 280);
			pad.OnPointerDown(touch);
			// In static mode the pad stays at its rest place rather than following the finger.
			Assert.Equal(new Vector2(320, 280), pad.rectTrans.anchoredPosition);
			Engine.Step();
			// The finger sits exactly 60 to the right of the centre, which is full reach, so the
			// direction is (1, 0).
			Assert.Equal(new Vector2(1, 0), player.curMoveDir);
			touch.position = new Vector2(100, 100);
			Engine.Step();
			// The direction is the unit vector from the centre to the finger, here (-220, -180)
			// normalised.
			Assert.InRange((new Vector2(-220, -180).normalized - player.curMoveDir).magnitude, 0, 1e-4f);
			// The handle is drawn at the rim, 60 along that same unit vector from the centre.
			Assert.InRange((new Vector2(320, 280) + new Vector2(-220, -180).normalized * 60 - handle.anchoredPosition).magnitude, 0, 1e-3f);
			pad.OnPointerUp(touch);
			Assert.Equal(Vector2.zero, player.curMoveDir);
		}
		finally
		{
			Config.IsStaticMovePad = false;
		}
	}

	[Fact]
	public void NearAnObjectTheHintNamesItAndThePickKeyActivatesIt()
	{
		StartRun();
		ActiveObject_Talent npc = zone.activeObjectList.OfType<ActiveObject_Talent>().Single();
		UI_Controller_Input_Key pick = Controls.pickBTN.GetComponent<UI_Controller_Input_Key>();
		Assert.False(Controls.pickBTN.activeSelf);
		WalkTo(npc.transform.position);
		Assert.True(Controls.pickBTN.activeSelf);
		Assert.Equal("Talents", Controls.activeObjName.text);
		// The hint panel is sized to its text's preferred size plus 100 on each axis.
		Assert.Equal(new Vector2(Controls.activeObjName.preferredWidth + 100, Controls.activeObjName.preferredHeight + 100), Controls.activeObjectPanel.GetComponent<RectTransform>().sizeDelta);
		Vector2 shown = Anchored(Controls.activeObjectPanel.transform);
		Assert.Equal(OnScreen(npc.modelManager.topPoint.position), shown);
		// Over 60 steps the camera moves by more than 100 HUD units, yet the hint is redrawn over
		// the NPC's top point each frame.
		Engine.Step(60); // the camera catches up with the player: the hint stays over the NPC
		Assert.InRange((OnScreen(npc.modelManager.topPoint.position) - Anchored(Controls.activeObjectPanel.transform)).magnitude, 0, 1);
		Assert.True((shown - Anchored(Controls.activeObjectPanel.transform)).magnitude > 100, "the camera did not move");
		// Only the nearby object's panel shows; the loot and equipment panels stay hidden.
		Assert.Equal(Hidden, Anchored(Controls.lootObjPanel.transform));
		Assert.Equal(Hidden, Anchored(Controls.equipDetailPanel));

		WalkTo(new Vector2(12, 5));
		Assert.False(Controls.pickBTN.activeSelf);
		Assert.Equal(Hidden, Anchored(Controls.activeObjectPanel.transform));
		// With nothing in range, the pick key does nothing and the talent panel stays closed.
		pick.OnPointerDown(Touch(0, 0)); // nothing near: nothing happens
		Assert.False(UIManager.instance.talentPanel.gameObject.activeSelf);

		WalkTo(npc.transform.position);
		pick.OnPointerDown(Touch(0, 0));
		pick.OnPointerUp(Touch(0, 0));
		Assert.True(UIManager.instance.talentPanel.gameObject.activeSelf);
		// Once the talent panel is open, the pick button hides.
		Assert.False(Controls.pickBTN.activeSelf);
	}

	[Fact]
	public void NearLootTheHintShowsTheItemItsStarsOrTheComparisonWithTheWornEquipment()
	{
		StartRun();
		// Levelling passive 3020001 appears to make that passive's loot carry stars, as the "Fury"
		// checks below expect.
		RuntimeDataManager.passiveData.Passive_LevelUp(3020001);
		CombatFieldInfo.instance.AddLoot(1016001, 1, new Vector2(10, 5));
		CombatFieldInfo.instance.AddLoot(1017001, 1, new Vector2(14, 5));
		CombatFieldInfo.instance.AddLootEquipment(StaticDataManager.lootItemLib.GetLootItemById(1018002), new Vector2(30, 5), "", 0);
		LootItem[] loots = zone.activeObjectList.OfType<LootItem>().ToArray();
		// The hints only work on landed loot, so the test steps until every drop is active.
		Assert.True(Engine.StepUntil(() => loots.All(l => l.isActive), 100), "the loot did not land");

		WalkTo(new Vector2(10, 5));
		Assert.True(Controls.pickBTN.activeSelf);
		Assert.Equal("Power Potion", Controls.lootObjName.text);
		Assert.Equal("Attack +5 for a while.", Controls.lootObjDes.text);
		Assert.False(Controls.starGO.activeSelf);
		Assert.Equal(OnScreen(loots[0].modelManager.topPoint.position), Anchored(Controls.lootObjPanel.transform));
		Assert.Equal(Hidden, Anchored(Controls.activeObjectPanel.transform));

		WalkTo(new Vector2(14, 5));
		Assert.Equal("Fury", Controls.lootObjName.text);
		Assert.True(Controls.starGO.activeSelf);
		// Fury shows one of its three stars lit, while all three star frames stay shown.
		Assert.Equal(new[] { true, false, false }, Controls.starList.Select(star => star.gameObject.activeSelf));
		Assert.All(Controls.starList, star => Assert.True(star.transform.parent.gameObject.activeSelf));

		// Equipment uses the comparison panel in place of the plain loot hint.
		WalkTo(new Vector2(30, 5));
		Assert.Equal(Hidden, Anchored(Controls.lootObjPanel.transform));
		Vector2 at = OnScreen(loots[2].modelManager.topPoint.position);
		// The comparison panel follows the item's x, but its y is held at -128 or lower.
		Assert.Equal(new Vector2(at.x, Mathf.Min(at.y, -128)), Anchored(Controls.equipDetailPanel));
		UI_Controller_EquipmentCompare compare = Controls.equipDetailPanel;
		Assert.Equal("Hunter Bow", compare.newEquipInfo.equipNameText.text);
		Assert.Equal("Iron Sword", compare.curEquipInfo.equipNameText.text);
		// The comparison lists each stat's change from the worn sword to the bow, one line each.
		Assert.Equal("ATK -2\nCRIT +5\n", compare.compareText.text);
	}

	[Fact]
	public void ItemSlotsAndTheHPBottleCountFollowThePlayersItems()
	{
		StartRun();
		for (int i = 0; i < 4; i++)
		{
			// The icons are spread 100 apart, so the highlight's position shows which slot is
			// selected.
			Controls.item01IconList[i].transform.position = new Vector3(100 * i, 0, 0); // as the scene lays them out
			Controls.item02IconList[i].transform.position = new Vector3(100 * i, 50, 0);
		}
		Assert.All(Controls.item01IconList.Concat(Controls.item02IconList), icon =>
		{
			Assert.True(icon.transform.parent.parent.gameObject.activeSelf);
			Assert.Equal(UIUtils.instance.lootIconNull, icon.sprite);
		});
		Assert.Equal(UIUtils.instance.lootIconNull, Controls.curItem01Icon.sprite);
		Controls.BTNCallback_NextItem01Idx();
		// One press moves the highlight to slot 1, and four presses in all wrap it back to slot 0.
		Assert.Equal(new Vector3(100, 0, 0), Controls.curItem01SelectedBG.transform.position);
		Controls.BTNCallback_NextItem01Idx();
		Controls.BTNCallback_NextItem01Idx();
		Controls.BTNCallback_NextItem01Idx();
		Assert.Equal(new Vector3(0, 0, 0), Controls.curItem01SelectedBG.transform.position);
		Controls.BTNCallback_NextItem02Idx();
		Assert.Equal(new Vector3(100, 50, 0), Controls.curItem02SelectedBG.transform.position);

		System.Collections.Generic.List<int> items = new System.Collections.Generic.List<int> { 1016001 };
		// Passing 2 shows only the first two item02 slots.
		Controls.UpdateUseItem02(ref items, 2);
		Assert.Equal(new[] { true, true, false, false }, Controls.item02IconList.Select(icon => icon.transform.parent.parent.gameObject.activeSelf));
		Controls.BTNCallback_NextItem02Idx();
		// With two slots, the next press from slot 1 wraps to slot 0.
		Assert.Equal(new Vector3(0, 50, 0), Controls.curItem02SelectedBG.transform.position);

		// The text reads held bottles over the maximum, here 0 of 3.
		Assert.Equal("0/3", Controls.hpbottleText.text);
		// Walking onto the herb once it has landed picks it up, and the count rises by one.
		CombatFieldInfo.instance.AddLoot(1011001, 1, new Vector2(10, 5)); // a herb: one more bottle
		Assert.True(Engine.StepUntil(() => zone.activeObjectList.OfType<LootItem>().All(l => l.isActive), 100), "the herb did not land");
		WalkTo(new Vector2(10, 5));
		Engine.Step();
		Assert.Equal("1/3", Controls.hpbottleText.text);
	}

	[Fact]
	public void TheHPBottleKeySpendsABottleToHealAHurtPlayerOnly()
	{
		StartRun();
		UI_Controller_Input_Key bottleKey = Controls.hpBottleGameobject.GetComponent<UI_Controller_Input_Key>();
		PointerEventData touch = Touch(300, 300);
		float maxHP = player.roleAttr.curMaxHP;
		player.OnSetHPBottle(1);
		// At full HP the key spends nothing and no use animation plays.
		bottleKey.OnPointerDown(touch); // full HP: nothing spent
		bottleKey.OnPointerUp(touch);
		Assert.Equal("1/3", Controls.hpbottleText.text);
		Assert.Equal("Sword_Idle", player.modelManager.aniController.state.GetCurrent(0).Animation.Name);

		player.roleAttr.AdjustHP(-40, true);
		bottleKey.OnPointerDown(touch);
		bottleKey.OnPointerUp(touch);
		Assert.Equal("0/3", Controls.hpbottleText.text);
		// One bottle heals HPBOTTLE_HEALHP on top of the 40 lost.
		Assert.Equal(maxHP - 40 + Config.HPBOTTLE_HEALHP, player.roleAttr.curHP);
		Assert.Equal("Sword_UseItem", player.modelManager.aniController.state.GetCurrent(0).Animation.Name);

		// With no bottles left, HP does not change.
		bottleKey.OnPointerDown(touch); // no bottle left
		Assert.Equal(maxHP - 40 + Config.HPBOTTLE_HEALHP, player.roleAttr.curHP);
		Assert.Equal(0, player.curHPBottle);
	}

	[Fact]
	public void TestRefKeysPutFireOnTheWaistAndSwapTheWeaponsEffect()
	{
		StartRun();
		// TestRef is a scene object that reacts to the number keys.
		Engine.BuildSceneObject<TestRef>("TestRef");
		RoleModelManager model = player.modelManager;
		// Lists an attach point's child effect names, leaving out the point itself and the
		// "(Clone)" suffix Unity adds to instantiated objects.
		System.Func<Transform, string[]> effects = slot => slot.GetComponentsInChildren<Transform>().Where(t => t != slot).Select(t => t.name.Replace("(Clone)", "")).ToArray();
		System.Action<KeyCode> press = key =>
		{
			// Each key is held for one step so the key-down is seen in that frame.
			UnityEngine.Input.PressKey(key);
			Engine.Step();
			UnityEngine.Input.ReleaseKey(key);
		};

		press(KeyCode.Alpha1);
		Assert.Equal(new[] { "Debuff_Fire" }, effects(model.waistPoint));
		// After the press the player is within 3 of the origin on both axes.
		Assert.InRange(player.x, -3, 3);
		Assert.InRange(player.y, -3, 3);
		press(KeyCode.Alpha1); // the first fire stays
		Assert.Equal(new[] { "Debuff_Fire", "Debuff_Fire" }, effects(model.waistPoint));

		press(KeyCode.Alpha2);
		// Each press of Alpha2 swaps the weapon effect, alternating fire and poison, and only one
		// is ever attached.
		Assert.Equal(new[] { "Effect_Weapon_Fire01" }, effects(model.weaponPoint));
		press(KeyCode.Alpha2);
		Assert.Equal(new[] { "Effect_Weapon_Poison01" }, effects(model.weaponPoint));
		press(KeyCode.Alpha2);
		Assert.Equal(new[] { "Effect_Weapon_Fire01" }, effects(model.weaponPoint));
	}
}
