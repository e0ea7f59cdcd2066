/*
 * Plays the game through its title start button and checks combat and attribute rules on the main
 * player and a placed skeleton. StartRun hooks scene loading so each loaded scene gets a fresh
 * zone holding the enemy and an exit, then waits for the field to go active. Hit sends damage
 * through DamageCalculator as an attack would, so tests can compare exact HP against the player's
 * attack. The last test saves, resets the engine and starts again to check that the run carries
 * over.
 */
using System.Collections.Generic;
using System.Linq;
using EnumDefine;
using UnityEngine;
using Xunit;

public class RoleTests : GameTest
{
	// the title's start: GameStarter makes (or reloads) the main player and enters the level, a zone with a skeleton of the role table
	CombatRole_Player StartRun()
	{
		BootToTitle();
		// The handler is added before the start button is pressed, so the zone exists as soon as
		// the scene finishes loading; it also runs on every later scene load.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			CombatField_Zones zone = ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5));
			// The AI is off so the skeleton does not act between the test's own steps.
			ZoneBuilder.AddEnemy(zone, 2001, 2000001, new Vector2(3, 5)).isAiWorking = false;
			ZoneBuilder.AddLeave(zone, new Vector2(19, 5), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive, 3000), "the run did not start");
		return CombatFieldInfo.instance.mainPlayer;
	}

	CombatRole Skeleton()
	{
		return CombatFieldInfo.instance.curZone.roleList.Single(r => r.roleId == 2001);
	}

	void Hit(CombatRole atk, CombatRole def)
	{
		DMGResult result = DamageCalculator.CalculateDMG(atk, def, 1f, false);
		// TakeDamage takes the change to HP, so the computed damage goes in negated.
		def.TakeDamage(-result.damageValue, result.hitType, result.damageType, Vector2.right, false, false);
		DamageCalculator.RecycleDamageResult(result);
	}

	[Fact]
	public void PlayerHitsTheMonsterUntilItDies()
	{
		CombatRole_Player player = StartRun();
		Assert.Equal(1018001, player.equipManager.weaponData.equipId);
		Assert.Equal(1018003, player.equipManager.armorData.equipId);
		CombatRole monster = Skeleton();
		List<float> hpEvents = new List<float>();
		monster.roleAttr.Event_OnHPChanged += (cur, max) => hpEvents.Add(cur);
		int dieCount = 0;
		monster.Event_OnDie += (role, hitDir) => dieCount++;

		float damage = Mathf.FloorToInt(player.atk); // the skeleton has no defence
		while (!monster.isDie)
		{
			float hp = monster.roleAttr.curHP;
			Hit(player, monster);
			// HP drops by the floored attack on each hit and stops at zero: with 7 HP left and 10
			// damage, the expected value is Max(0, -3) = 0.
			Assert.Equal(Mathf.Max(0, hp - damage), monster.roleAttr.curHP);
			Assert.Equal(monster.roleAttr.curHP, hpEvents.Last());
			Engine.Step();
		}
		Assert.Equal(1, dieCount);
		Assert.True(monster.roleStateMachine.IsInState(monster.roleStateMachine.dieState));
		Assert.Equal(1, RuntimeDataManager.combatFieldData.kdData.Single(k => k.roleId == 2001).killCount);
		// A hit on a dead role leaves HP at zero and does not raise the death event again.
		Hit(player, monster);
		Assert.Equal(1, dieCount);
		Assert.Equal(0, monster.roleAttr.curHP);
	}

	[Fact]
	public void ActionButtonAndMonsterAIStrikeThroughTheStates()
	{
		CombatRole_Player player = StartRun();
		CombatRole monster = Skeleton();
		float damage = Mathf.FloorToInt(player.atk);
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown("ACTION_ATTACK");
		UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyUp("ACTION_ATTACK");
		Assert.IsType<State_Action>(player.roleStateMachine.CurrentState);
		float lost = monster.roleAttr.curMaxHP - monster.roleAttr.curHP;
		// The hit may crit, so either the plain floored attack or the floored attack times
		// critBonus is accepted.
		Assert.True(lost == damage || lost == Mathf.FloorToInt(damage * player.roleAttr.critBonus.current), "lost " + lost);
		Assert.True(Engine.StepUntil(() => player.roleStateMachine.IsInState(player.roleStateMachine.idleState), 100), "the attack did not end");

		// The skeleton was built with its AI off; turning it on lets it attack the player within
		// 600 steps.
		monster.aiManager.isAIWorking = true;
		Assert.True(Engine.StepUntil(() => player.roleAttr.curHP < player.roleAttr.curMaxHP, 600), "the monster did not strike");
		Assert.True(player.roleAttr.curMaxHP - player.roleAttr.curHP >= 4); // 5 attack against 5 defence
	}

	[Fact]
	public void EquipmentTalentsAndBuffsMakeTheAttributes()
	{
		CombatRole_Player player = StartRun();
		player.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, 1018001, "[ATTR:E_BaseATK:2]", -999f);
		player.photonView.RPC("OnEquipArmorNetwork", PhotonTargets.All, 1018003, "[ATTR:E_Crit:3]", 0f);
		// The enchant's E_BaseATK:2 appears as the +2 in the expected attack.
		Assert.Equal(10 + 10 + 2, player.atk);
		Assert.Equal(5 + 5 + 3, player.roleAttr.crit.current);
		Assert.Equal(5, player.equipManager.baseDef);
		Assert.Equal(100 + 20, player.roleAttr.curMaxHP);

		RuntimeDataManager.equipData.Equip_LevelUp(1018001);
		player.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, 1018001, "", -999f);
		// Re-equipping with an empty enchant drops the +2, and the levelled weapon's share of
		// attack is now 12 instead of 10.
		Assert.Equal(10 + 12, player.atk);

		RuntimeDataManager.talentData.talentDic[1501] = 2; // talent 1401: max HP +10 a level
		player.AdjustByTalentData(RuntimeDataManager.talentData);
		// Two talent levels lift max HP from 120 to 140, and current HP rises with it.
		Assert.Equal(140, player.roleAttr.curMaxHP);
		Assert.Equal(140, player.roleAttr.curHP);

		player.buffManager.AddBuff(1301); // +5 attack for 10 s
		Assert.Equal(10 + 12 + 5, player.atk);
		// The buff is still on after 200 steps and gone by 350, with the buff list emptied.
		Engine.Step(200);
		Assert.Equal(10 + 12 + 5, player.atk);
		Engine.Step(150);
		Assert.Equal(10 + 12, player.atk);
		Assert.Empty(player.buffManager.buffList);

		float hp = player.roleAttr.curHP;
		Hit(Skeleton(), player); // 5 attack against 5 defence
		Assert.Equal(hp - 4, player.roleAttr.curHP);
	}

	[Fact]
	public void RevivePassiveBringsThePlayerBackOnce()
	{
		CombatRole_Player player = StartRun();
		player.passiveManager.AddPassiveById(3020002, 1, false);
		int dieCount = 0;
		player.Event_OnDie += (role, hitDir) => dieCount++;
		float maxHP = player.roleAttr.curMaxHP;

		// A 1000 HP loss would kill, but the revive passive catches it: there is no death event,
		// the role stays alive and the run is marked revived.
		player.TakeDamage(-1000, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, false, false);
		RolePassiveItem_Revive revive = (RolePassiveItem_Revive)player.passiveManager.passiveList.Single();
		Assert.False(player.isDie);
		Assert.Equal(0, dieCount);
		Assert.True(revive.isUsedRevive);
		Assert.True(RuntimeDataManager.combatFieldData.isRevived);
		// For example, a max of 120 before the hit gives FloorToInt(36f) = 36 as both the new max
		// and the current HP.
		Assert.Equal(Mathf.FloorToInt(maxHP * 30 / 100f), player.roleAttr.curMaxHP); // level 0 of the passive: 30%
		Assert.Equal(player.roleAttr.curMaxHP, player.roleAttr.curHP);

		// The revive is spent, so the second lethal hit kills and fires the death event once.
		player.TakeDamage(-1000, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, false, false);
		Assert.True(player.isDie);
		Assert.Equal(1, dieCount);
		Assert.True(Engine.StepUntil(() => UIManager.instance.finishePanel.gameObject.activeSelf, 100), "the failed panel did not show");
	}

	[Fact]
	public void SavedRunGoesOnWithTheSamePlayer()
	{
		CombatRole_Player player = StartRun();
		player.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, 1018002, "[ATTR:E_Crit:3]", -999f);
		player.passiveManager.AddPassiveById(3012000, 3, false);
		player.inventory.AddItem(1013001, 2);
		player.photonView.RPC("AdjustGoldNetwork", PhotonTargets.All, 25);
		player.TakeDamage(-30, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, true, false);
		float atk = player.atk, hp = player.roleAttr.curHP;
		int gold = player.gold, levelIdx = GameStarter.instance.curlevelIdx;
		// Saving here is what lets StartRun below continue this run instead of making a new
		// player.
		RuntimeDataManager.SaveCurrentCombatFieldData();

		Engine.Reset();
		player = StartRun(); // the title goes on from the saved run
		Assert.Equal(1018002, player.equipManager.weaponData.equipId);
		Assert.Equal("[ATTR:E_Crit:3]", player.equipManager.wpnEnchant);
		Assert.Equal(3, player.passiveManager.passiveList.Single().currentStack);
		Assert.Equal(2, player.inventory.inventoryDic[1013001]);
		Assert.Equal(gold, player.gold);
		Assert.Equal(atk, player.atk);
		Assert.Equal(hp, player.roleAttr.curHP);
		// A continued run moves on to the level after the saved index.
		Assert.Equal(levelIdx + 1, GameStarter.instance.curlevelIdx);
	}
}
