/*
 * Drives combat end to end through the running game. StartRun boots to the title and hooks the
 * scene load to build a zone holding an idle skeleton (2001) and an idle boss (2901). It then
 * starts the run and zeroes every role's crit so hits come out the same each time. Role finds a
 * role by id, Texts reads the floating numbers, and Strike waits until a role is idle with its
 * action ready, then fires one swing. The tests assert how HP, the HUD, kill counts, loot, buffs
 * and the end panels follow.
 */
using System.Linq;
using EnumDefine;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	UI_CombatField Hud { get { return UIManager.instance.combatfieldPanel; } }

	// a run into a zone with a skeleton beside the player and the skeleton king (boss bar shown) further on, both idle; no crits
	CombatRole_Player StartRun()
	{
		BootToTitle();
		// The handler is subscribed before the start button is pressed, so the zone is built as
		// the run's scene loads and is in place when the field turns active.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			CombatField_Zones zone = ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5));
			ZoneBuilder.AddEnemy(zone, 2001, 2000001, new Vector2(3, 5)).isAiWorking = false;
			SceneEdit_Role boss = ZoneBuilder.AddEnemy(zone, 2901, 2900001, new Vector2(15, 5));
			boss.isAiWorking = false;
			boss.isShowBossHP = true;
			ZoneBuilder.AddLeave(zone, new Vector2(19, 5), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		// Steps up to 3000 frames; a run that never activates fails here rather than in a later
		// assertion.
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive, 3000), "the run did not start");
		// With crit at 0, every swing in these tests lands as a plain hit, so the expected damage
		// numbers hold.
		foreach (CombatRole r in CombatFieldInfo.instance.curZone.roleList) r.roleAttr.crit.current = 0;
		return CombatFieldInfo.instance.mainPlayer;
	}

	CombatRole Role(int id)
	{
		// Single throws if no role or more than one role carries the id, so each id must be unique
		// in the zone.
		return CombatFieldInfo.instance.curZone.roleList.Single(r => r.roleId == id);
	}

	// the floating texts showing now
	string[] Texts()
	{
		// Reads the text of every UI_DamageTxt under dmgTxtRoot, which covers damage, heal and
		// pickup texts alike.
		return Hud.dmgTxtRoot.GetComponentsInChildren<UI_DamageTxt>().Select(t => t.dmgStr.text).ToArray();
	}

	void Strike(CombatRole role, string action, Vector2 face)
	{
		// Fails after 100 steps if the role is still mid-action or the named action's condition
		// (such as its cooldown) is not met.
		Assert.True(Engine.StepUntil(() => role.roleStateMachine.IsInState(role.roleStateMachine.idleState)
			&& role.roleStateMachine.GetActionStateByName(action).IsConditionOk(), 100), "the role is busy");
		role.roleMovement.UpdateFacing(face, false);
		// The order is queued before the state runs, and the state is executed directly so the
		// swing starts this frame without stepping.
		role.OnGetActionOrder(action);
		role.roleStateMachine.ExecuteActionState(action, false); // a tap: one swing
		// Confirms the swing actually began rather than being refused.
		Assert.IsType<State_Action>(role.roleStateMachine.CurrentState);
	}

	[Fact]
	public void PlayerKillsAMonsterWhileTheHudFollows()
	{
		CombatRole_Player player = StartRun();
		CombatRole skeleton = Role(2001);
		UI_PlayerInfo info = Hud.playerInfoList.Single();
		Assert.True(Hud.gameObject.activeInHierarchy);
		Assert.False(UIManager.instance.loadingPanel.gameObject.activeSelf);
		// A rage of 25 shows as a fill of 0.25, so a full bar here is 100 rage.
		player.roleAttr.SetCurRage(25);
		Engine.Step();
		Assert.Equal("120/120", info.hpText.text);
		Assert.Equal(0.25f, info.rageBar.fillAmount);
		Assert.Equal(0f, info.mpBar.fillAmount); // the player has no MP
		Assert.Equal("X1", info.hpCountText.text);

		int damage = Mathf.FloorToInt(player.atk); // the skeleton has 40 HP and no defence
		// Key down and key up together make a tap; the hit lands within these calls, since HP is
		// checked without stepping.
		Hud.inputPanel.BTNCallback_OnKeyDown("ACTION_ATTACK");
		Hud.inputPanel.BTNCallback_OnKeyUp("ACTION_ATTACK");
		Assert.Equal(40 - damage, skeleton.roleAttr.curHP);
		Assert.Contains("" + damage, Texts());
		UI_FloatingHPBar bar = Hud.floatingHPList.Single();
		Assert.Equal(skeleton, bar.ownerRole);
		// The bar's width is the HP fraction times 100: for example, 10 damage leaves 30/40, which
		// is a width of 75.
		Assert.Equal((40 - damage) / 40f * 100, bar.hpbar.rectTransform.sizeDelta.x);
		Engine.Step();
		// The bar's screen position is read after one step so it has caught up before the skeleton
		// is moved.
		float barX = bar.GetComponent<RectTransform>().anchoredPosition.x;
		skeleton.transform.position += new Vector3(1, 0, 0);
		Engine.Step();
		Assert.True(bar.GetComponent<RectTransform>().anchoredPosition.x > barX, "the HP bar did not follow");

		Strike(skeleton, "ACTION_ATTACK", Vector2.left); // 5 attack against the armour's 5 defence
		Engine.Step();
		Assert.Equal("116/120", info.hpText.text);
		Assert.Contains("4", Texts());

		int gold = player.gold, soul = player.soul;
		// Puts the skeleton back in reach of the player, with z set to y as the other position
		// writes in these tests do.
		skeleton.transform.position = new Vector3(3, 5, 5);
		Strike(player, "ACTION_ATTACK", Vector2.right);
		Assert.True(skeleton.isDie);
		Assert.Empty(Hud.floatingHPList);
		Assert.Equal(1, RuntimeDataManager.combatFieldData.kdData.Single(k => k.roleId == 2001).killCount);
		// The loot is spilled by SpawnLootHelper objects; once none remain, the drops exist in the
		// zone.
		Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType<SpawnLootHelper>().Length == 0, 100), "the monster's loot did not spill");
		// Keeps only loot whose item type comes at or before E_Soul in the enum order.
		LootItem[] loots = CombatFieldInfo.instance.curZone.activeObjectList.OfType<LootItem>().Where(l => l.itemData.itemType <= ENUM_ItemType.E_Soul).ToArray();
		Assert.NotEmpty(loots);
		// A null entry is loot already collected and destroyed, so it counts as done.
		Assert.True(Engine.StepUntil(() => loots.All(l => l == null || l.isActive), 100), "the monster's loot did not land"); // or landed on the player
		foreach (LootItem loot in loots.Where(l => l != null))
		{
			player.transform.position = loot.transform.position; // walks over it
			Engine.Step(2);
		}
		// Gold and soul are compared as one sum, since a drop may give either one.
		Assert.True(player.gold + player.soul > gold + soul);
		Assert.Contains(Texts(), t => t.StartsWith("+"));
		Assert.Equal("" + player.gold, info.goldText.text);
		Assert.Equal("" + player.soul, info.soulText.text);

		// With 120/120 and 4 lost to the skeleton, the player stands at 116; the heart raises max
		// HP by 10 and the test expects HP to rise with it to 126/130.
		CombatFieldUtils.ActiveLootItemForRole(player, StaticDataManager.lootItemLib.GetLootItemById(1069901), "", "0"); // the heart: max HP +10
		Assert.True(info.lootHintGO.activeSelf);
		Assert.Equal("Max HP up!", info.lootHintText.text);
		Engine.Step();
		Assert.Equal("126/130", info.hpText.text);
		// After 90 steps the loot hint has hidden itself.
		Engine.Step(90);
		Assert.False(info.lootHintGO.activeSelf);
	}

	[Fact]
	public void BossBarShowsItsHPAndBarsUntilItDies()
	{
		StartRun();
		CombatRole boss = Role(2901);
		UI_BossInfo bar = Hud.transform.FindChild("bossGroupRoot").GetComponentsInChildren<UI_BossInfo>().Single();
		// The text shows the HP of the current bar. With two bars of 300, the boss holds 600, as
		// the hits of 150, 150 and 300 below bear out.
		Assert.Equal("300/300", bar.hpText.text);
		Assert.True(bar.hpbarCountRoot.activeSelf);
		Assert.Equal("X2", bar.hpbarCountText.text);

		boss.TakeDamage(-150, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, false, false);
		Assert.Equal(0.5f, bar.hpbar.fillAmount);
		boss.TakeDamage(-150, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, false, false);
		// After 300 damage the first bar is spent, so the text shows the second bar full and the
		// count hides with one bar left.
		Assert.Equal("300/300", bar.hpText.text);
		Assert.False(bar.hpbarCountRoot.activeSelf);
		Assert.False(boss.isDie);
		boss.TakeDamage(-300, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, false, false);
		Assert.True(boss.isDie);
		Assert.False(bar.gameObject.activeSelf);
		Assert.Empty(Hud.floatingHPList);

		// Sent to all clients, this opens the boss intro panel and hides the combat HUD until the
		// intro closes by itself.
		MultiPlay_Logic.instance.photonView.RPC("ShowBossUI", PhotonTargets.All, 2901);
		Assert.True(UIManager.instance.showBossPanel.gameObject.activeSelf);
		Assert.False(Hud.gameObject.activeSelf);
		Assert.Equal("Skeleton King", UIManager.instance.showBossPanel.bossNameText.text);
		Assert.True(Engine.StepUntil(() => Hud.gameObject.activeSelf, 100), "the boss screen did not close");
		Assert.False(UIManager.instance.showBossPanel.gameObject.activeSelf);

		// a bar moved on to another role stays at the first one's death
		CombatRole skeleton = Role(2001);
		bar.gameObject.SetActive(true);
		bar.InitBossInfo(skeleton);
		// The bar now follows the player, so the skeleton's death must leave it showing.
		bar.InitBossInfo(CombatFieldInfo.instance.mainPlayer);
		skeleton.TakeDamage(-skeleton.roleAttr.curHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, false, false);
		Assert.True(skeleton.isDie);
		Assert.True(bar.gameObject.activeSelf);
	}

	[Fact]
	public void DamageWeighsAttackDefenceCritAndMiss()
	{
		CombatRole_Player player = StartRun();
		CombatRole skeleton = Role(2001);
		player.roleAttr.atkBase.current = 20;
		skeleton.roleAttr.defBase.current = 10;
		skeleton.roleAttr.defPer.current = 0.5f; // 15% off
		DMGResult hit = DamageCalculator.CalculateDMG(player, skeleton, 1f, false);
		// 20 attack with 15% off gives 20 x 0.85 = 17.
		Assert.Equal(17, hit.damageValue);
		Assert.Equal(DMGResult.Enum_DMG_HitType.E_Hit, hit.hitType);
		DMGResult crit = DamageCalculator.CalculateDMG(player, skeleton, 2f, true);
		// That is 60 before defence, and 60 x 0.85 = 51.
		Assert.Equal(51, crit.damageValue); // 20 x 2 x 1.5 crit bonus
		Assert.Equal(DMGResult.Enum_DMG_HitType.E_Crit, crit.hitType);
		skeleton.TakeDamage(-crit.damageValue, crit.hitType, crit.damageType, Vector2.right, false, false);
		// 51 damage against the skeleton's 40 HP leaves it at 0, not below.
		Assert.Equal(0, skeleton.roleAttr.curHP);
		DamageCalculator.RecycleDamageResult(hit);
		DamageCalculator.RecycleDamageResult(crit);

		float hp = player.roleAttr.curHP;
		player.roleAttr.defBase.current = 200;
		Assert.Equal(1, DamageCalculator.CalculateDMG(Role(2901), player, 1f, false).damageValue); // at least 1
		// The miss flag is set on the defender, and the calculator reads it from the target side;
		// it is cleared again before the next hit.
		player.roleAttr.isMiss = true;
		DMGResult miss = DamageCalculator.CalculateDMG(Role(2901), player, 1f, false);
		Assert.Equal(DMGResult.Enum_DMG_HitType.E_Miss, miss.hitType);
		Assert.Equal(0, miss.damageValue);
		player.roleAttr.isMiss = false;
		player.TakeDamage(-miss.damageValue, miss.hitType, miss.damageType, Vector2.right, false, false);
		Assert.Equal(hp, player.roleAttr.curHP);
		// A miss still shows a floating text, "Resist", and takes no HP.
		Assert.Contains("Resist", Texts());
	}

	[Fact]
	public void BossArrowsHurtAndStackWeakenedUpToItsLimitUntilItEnds()
	{
		CombatRole_Player player = StartRun();
		CombatRole boss = Role(2901);
		// Moved to x = 8, the boss is far enough that its skill is a ranged arrow, and the test
		// steps until the arrow lands.
		boss.transform.position = new Vector3(8, 5, 5);
		boss.aiManager.SetTarget(player);
		int[] losses = { 11, 11, 11, 12, 12 }; // 12 attack against 5 defence, 2 less a stack of Weakened (up to 3)
		foreach (int loss in losses)
		{
			float hp = player.roleAttr.curHP;
			Strike(boss, "ACTION_SKILL", Vector2.left);
			Assert.True(Engine.StepUntil(() => player.roleAttr.curHP < hp, 100), "the arrow did not hit");
			Assert.Equal(hp - loss, player.roleAttr.curHP);
		}
		// Five hits leave one Weakened buff capped at 3 stacks, and the last two hits cost one
		// more HP than the first three.
		Assert.Equal(3, player.buffManager.buffList.Single().currentStack);
		// Three stacks at -2 defence each give -6.
		Assert.Equal(-6, player.roleAttr.defBase.current);
		// Once the buff runs out, its defence change is removed in full.
		Engine.Step(160);
		Assert.Empty(player.buffManager.buffList);
		Assert.Equal(0, player.roleAttr.defBase.current);
	}

	[Fact]
	public void MonsterKillingThePlayerIsCountedAfterTheReviveIsUsed()
	{
		CombatRole_Player player = StartRun();
		CombatRole skeleton = Role(2001);
		float fullHP = player.roleAttr.curMaxHP;
		// Passive 3020002 saves the player from the first deadly hit, so only the second strike
		// kills.
		player.passiveManager.AddPassiveById(3020002, 1, false);
		for (int i = 0; i < 2; i++)
		{
			// Damage of 1 minus the current HP leaves the player at exactly 1 HP before each of
			// the skeleton's strikes.
			player.TakeDamage(1 - player.roleAttr.curHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, true, true);
			Strike(skeleton, "ACTION_ATTACK", Vector2.left);
			Assert.Equal(i == 1, player.isDie);
			// Deaths are summed over every kill record of the skeleton, and the count rises only
			// with the death that stuck.
			Assert.Equal(i, RuntimeDataManager.combatFieldData.kdData.Where(k => k.roleId == 2001).Sum(k => k.bekilledCount));
		}
		Assert.True(Engine.StepUntil(() => UIManager.instance.finishePanel.gameObject.activeSelf, 100), "the failed panel did not show");
		Assert.Equal("Defeated", UIManager.instance.finishePanel.finishText.text);
		string des = UIManager.instance.finishePanel.detail_PassiveRoot.GetComponentsInChildren<UI_PlayerInfo_Detail_PassiveItem>().Single().passiveDesText.text;
		// The run's detail panel marks the spent revive passive as used.
		Assert.EndsWith("(used)", des);

		UIManager.instance.finishePanel.OnBTNCallback_Restart();
		Assert.False(player.isDie);
		// A restart revives the player at full HP, equal to the max HP before the run, with the
		// run's bonuses gone.
		Assert.Equal(new[] { fullHP, fullHP }, new[] { player.roleAttr.curMaxHP, player.roleAttr.curHP });
	}
}
