using System.Collections.Generic;
using System.Linq;
using EnumDefine;
using UnityEngine;
using Xunit;

public class AITests : GameTest
{
	// a run into an empty zone; the player stands at (2, 5)
	CombatRole_Player StartRun()
	{
		BootToTitle();
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			// The handler is added before start is pressed, so it runs when the start button's
			// scene loads and gives the field a zone whose leave point sits at (19, 9), far from
			// the player.
			ZoneBuilder.AddLeave(ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5)), new Vector2(19, 9), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		// The load gets up to 3000 steps; if the combat field never becomes active, the test fails
		// with this message.
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive, 3000), "the run did not start");
		return CombatFieldInfo.instance.mainPlayer;
	}

	CombatRole Spawn(int roleId, int aiId, Vector2 pos, ENUM_TeamType team, bool aiWorking)
	{
		CombatRole role = CombatFieldUtils.CreateCombatRole(roleId, aiId, roleId, 1, pos, team, new Vector2[0]);
		// With its AI off, a role only stands where it was put, either as a target or as a body
		// whose AI the test installs itself.
		role.aiManager.isAIWorking = aiWorking;
		CombatFieldInfo.instance.AddRole(role);
		return role;
	}

	// within 100 frames the role stands on one spot, out of any action, for `frames` frames in a row
	bool HoldsStill(CombatRole role, int frames)
	{
		Vector2 last = Vector2.zero;
		int still = 0;
		// Because last starts at the origin, the first sample counts only if the role stands at
		// (0, 0). With frames 3, a role parked at p needs four samples, giving runs of 0, 1, 2, 3.
		// Any move, or being in a State_Action, resets the run to 0.
		return Engine.StepUntil(() => { still = role.positionV2 == last && !(role.roleStateMachine.CurrentState is State_Action) ? still + 1 : 0; last = role.positionV2; return still == frames; }, 100);
	}

	[Fact]
	public void MonsterSpotsThePlayerInItsAlarmRangeWalksUpAndStrikes()
	{
		CombatRole_Player player = StartRun();
		CombatRole idle = Spawn(2001, 2000001, new Vector2(2, 7), ENUM_TeamType.E_Enemy, false);
		CombatRole far = Spawn(2001, 2000001, new Vector2(9, 5), ENUM_TeamType.E_Enemy, true); // alarm range 6
		// At 7 units from the player this monster has no target after 30 frames. Moving it to x
		// 7.5 below brings the distance to 5.5, inside its range.
		Engine.Step(30);
		Assert.Null(far.aiManager.targetRole);
		Assert.True(far.roleStateMachine.IsInState(far.roleStateMachine.idleState));

		far.transform.position = new Vector3(7.5f, 5, 5);
		Engine.Step();
		Assert.Equal(player, far.aiManager.targetRole);
		Assert.True(far.roleStateMachine.IsInState(far.roleStateMachine.alarmState));
		// The player is to the monster's left, so on spotting him it turns to face left.
		Assert.False(far.roleMovement.facingRight);
		Assert.True(Engine.StepUntil(() => far.roleStateMachine.CurrentState == far.roleStateMachine.runState, 100), "the monster did not move");
		Assert.True(Engine.StepUntil(() => player.roleAttr.curHP < player.roleAttr.curMaxHP, 300), "the monster did not strike");
		// To land its blow the monster must have closed from x 7.5 to under 4.5, which is within
		// 2.5 of the player at x 2.
		Assert.True(far.x < 4.5f);

		RoleAIItem slash = far.aiManager.aiItemList.Single();
		Assert.Equal(1101, slash.skillData.skillId);
		List<float> strikes = new List<float>();
		// For 300 frames each new value of the slash's last use time is recorded. The first entry
		// is the strike already seen, so more than two entries means further strikes, and every
		// gap between them must be at least the skill's cooldown.
		for (int i = 0; i < 300; i++)
		{
			if (strikes.Count == 0 || strikes.Last() != slash.lastActiveTime) strikes.Add(slash.lastActiveTime);
			Engine.Step();
		}
		Assert.True(strikes.Count > 2, "the monster struck only " + strikes.Count);
		for (int i = 1; i < strikes.Count; i++) Assert.True(strikes[i] - strikes[i - 1] >= slash.skillData.skillCooldown);

		// This monster spawned with its AI off only 2 units from the player, yet it never moved or
		// took a target.
		Assert.Equal(new Vector2(2, 7), idle.positionV2);
		Assert.Null(idle.aiManager.targetRole);
		Assert.True(idle.roleStateMachine.IsInState(idle.roleStateMachine.idleState));
	}

	[Fact]
	public void FollowRoleKeepsNearItsOwnerAndFightsItsEnemiesUntilDisposed()
	{
		CombatRole_Player player = StartRun();
		CombatRole cat = Spawn(3001, 3000001, new Vector2(8, 5), ENUM_TeamType.E_Ally, false);
		// The cat is spawned with its AI off, and the test swaps in a follow-role manager, gives
		// it the AI item and its owner, and only then starts it.
		RoleAIManager_FollowRole ai = new RoleAIManager_FollowRole();
		cat.aiManager = ai;
		ai.InitAiManager(cat, StaticDataManager.roleAILib.GetRoleAIItemById(3000001));
		ai.SetFollowOwner(player);
		ai.StartFollowPetAI();
		Assert.True(Engine.StepUntil(() => Vector2.Distance(cat.positionV2, player.positionV2) < 1, 100), "the follower did not come to its owner");
		Engine.Step(30);
		Assert.True(Vector2.Distance(cat.positionV2, player.positionV2) < 1);

		CombatRole skeleton = Spawn(2001, 2000001, new Vector2(10, 5), ENUM_TeamType.E_Enemy, false);
		// The skeleton is passive, so any hit points it loses can only come from the follower's
		// attacks.
		Assert.True(Engine.StepUntil(() => skeleton.roleAttr.curHP < skeleton.roleAttr.curMaxHP, 300), "the follower did not fight");
		Assert.Equal(skeleton, ai.targetRole);
		// Between blows the follower stands for three frames in a row at one spot, outside any
		// action.
		Assert.True(HoldsStill(cat, 3));
		skeleton.TakeDamage(-skeleton.roleAttr.curHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right, false, false); // another's blow while the follower waits
		// Passing minus the skeleton's current hit points takes it to zero, and the follower must
		// then return within 1 unit of the player and stop moving.
		Assert.True(Engine.StepUntil(() => Vector2.Distance(cat.positionV2, player.positionV2) < 1 && cat.curMoveDir == Vector2.zero, 300), "the follower did not come back");

		ai.DiposePetAI();
		// Once disposed, the manager drops its owner, and moving the player far away for 60 frames
		// no longer moves the cat.
		Assert.Null(ai.followOwner);
		Vector2 pos = cat.positionV2;
		player.transform.position = new Vector3(15, 2, 2);
		Engine.Step(60);
		Assert.Equal(pos, cat.positionV2);
	}

	[Fact]
	public void FollowPetFollowsThePlayerAndFetchesLootForHim()
	{
		CombatRole_Player player = StartRun();
		// Spawning a follow pet for the player puts it in his pet list with a follow-pet manager
		// and adds it to the current zone's roles.
		CombatFieldUtils.SpawnFollowPetForRole(3001, player);
		CombatRole pet = player.petList.Single();
		Assert.IsType<RoleAIManager_FollowPet>(pet.aiManager);
		Assert.Contains(pet, CombatFieldInfo.instance.curZone.roleList);
		player.transform.position = new Vector3(6, 5, 5);
		Assert.True(Engine.StepUntil(() => Vector2.Distance(pet.positionV2, player.positionV2) < 1, 100), "the pet did not follow");

		int gold = player.gold;
		// The loot lies at x 14, well ahead of the player at x 6. The pet must reach it, past x
		// 12, before the gold changes, then carry it back, and only then is the gold raised by the
		// item's param1 value.
		CombatFieldInfo.instance.AddLoot(1012001, 1, new Vector2(14, 5));
		LootItem loot = CombatFieldInfo.instance.curZone.activeObjectList.OfType<LootItem>().Single();
		// loot == null also holds once the loot is destroyed, through Unity's equality for
		// Objects; its item data is still read later from the same C# object.
		Assert.True(Engine.StepUntil(() => loot == null || !loot.gameObject.activeSelf, 300), "the pet did not fetch the loot");
		Assert.Equal(gold, player.gold);
		Assert.True(pet.x > 12);
		Assert.True(Engine.StepUntil(() => player.gold > gold, 300), "the pet did not bring the loot back");
		Assert.Equal(gold + Fun.GetInt(loot.itemData.param1), player.gold);
		Assert.True(Vector2.Distance(pet.positionV2, player.positionV2) < 0.2f);

		// near its prey the pet holds its place between its moves
		Spawn(2001, 2000001, new Vector2(pet.x + 3, pet.y), ENUM_TeamType.E_Neutral, false);
		Assert.True(HoldsStill(pet, 6), "the pet never held its place");
	}

	void Hit(CombatRole role, DMGResult.Enum_DMG_HitType type, Vector2 dir, float value = -1)
	{
		role.TakeDamage(value, type, DMGResult.ENUM_DMG_Type.E_Melee, dir, false, false);
	}

	[Fact]
	public void StateMachineGoesWhereTheRoleAsksUntilItDies()
	{
		CombatRole_Player player = StartRun();
		StateMachine sm = player.roleStateMachine;
		UI_Controller_Input input = UIManager.instance.combatfieldPanel.inputPanel;
		System.Func<bool> idle = () => sm.IsInState(sm.idleState);
		// back checks that the machine is in the given state right now, then lets it run until it
		// returns to idle within 100 frames.
		System.Action<BaseState> back = state =>
		{
			Assert.Equal(state, sm.CurrentState);
			Assert.True(Engine.StepUntil(idle, 100), state + " did not end");
		};

		player.OnUpdateMoveDir(Vector2.right);
		Engine.Step(2);
		Assert.Equal(sm.runState, sm.CurrentState);
		// The player started at x 2, so being past it shows that the run state moved him.
		Assert.True(player.x > 2);
		player.OnUpdateMoveDir(Vector2.zero);
		Engine.Step();
		Assert.True(idle());

		input.BTNCallback_OnKeyDown("ACTION_ATTACK");
		back(sm.GetActionStateByName("ACTION_ATTACK"));
		Hit(player, DMGResult.Enum_DMG_HitType.E_Hit, Vector2.left);
		back(sm.hitState);
		float x = player.x;
		Hit(player, DMGResult.Enum_DMG_HitType.E_Crit, Vector2.left);
		back(sm.hitBackState);
		Assert.True(player.x < x, "the hit did not push back");
		x = player.x;
		sm.EnterHitFly(3, Vector2.left);
		Assert.Equal(sm.hitFlyState, sm.CurrentState);
		Assert.True(Engine.StepUntil(() => sm.IsInState(sm.standUpState), 100), "the role did not land");
		back(sm.standUpState);
		// The range brackets the slide length 3 × 3 / (2 × 10) = 0.45.
		Assert.InRange(x - player.x, 0.4f, 0.55f); // 3 a second slowing down by 10 a second

		sm.blockActionName = "ACTION_BLOCK";
		sm.ChangeState(sm.blockState);
		Hit(player, DMGResult.Enum_DMG_HitType.E_Hit, Vector2.left); // from the front: held
		// Ten frames later the block still holds; only the key-up from the input panel ends it.
		Engine.Step(10);
		Assert.Equal(sm.blockState, sm.CurrentState);
		input.BTNCallback_OnKeyUp("ACTION_BLOCK");
		back(sm.blockState);

		float hp = player.roleAttr.curHP;
		sm.ChangeState(sm.evadeState);
		Hit(player, DMGResult.Enum_DMG_HitType.E_Hit, Vector2.left);
		// A hit during an evade leaves hit points unchanged, and the miss flag must be cleared
		// once the evade is over.
		Assert.Equal(hp, player.roleAttr.curHP);
		back(sm.evadeState);
		Assert.False(player.roleAttr.isMiss);
		sm.ChangeState(sm.jumpState);
		back(sm.jumpState);

		Hit(player, DMGResult.Enum_DMG_HitType.E_Hit, Vector2.left, -999);
		// After the killing blow, attack input, a move direction and another hit change neither
		// the state nor the player's x over 30 frames, and the finish panel is shown.
		Assert.Equal(sm.dieState, sm.CurrentState);
		input.BTNCallback_OnKeyDown("ACTION_ATTACK");
		player.OnUpdateMoveDir(Vector2.right);
		Hit(player, DMGResult.Enum_DMG_HitType.E_Hit, Vector2.left);
		x = player.x;
		Engine.Step(30);
		Assert.Equal(sm.dieState, sm.CurrentState);
		Assert.Equal(x, player.x);
		Assert.True(UIManager.instance.finishePanel.gameObject.activeSelf);
	}
}
