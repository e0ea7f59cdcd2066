/*
 * Drives one combat role's AI through a fixed set of state objects, built once per machine, bound
 * to that role, and starting in idle. Every transition goes through ChangeState, which runs Exit
 * on the old state and then Enter on the new one, while Execute runs the global state and then the
 * current one. Named action states sit in a list that is added to and removed from at run time,
 * and ExecuteActionState maps input by action name onto them. The Enter* hit methods route
 * incoming hits, letting an active block or a running hit-fly state absorb or override them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StateMachine
{
	public BaseState CurrentState;
	public BaseState PreviousState;
	/// <summary>
	/// Executed before CurrentState on every Execute call.
	/// </summary>
	public BaseState GlobalState;
	
	public BaseState        alarmState;
	public BaseState        idleState;
	public State_Run        runState;
	public BaseState        dieState;
	public BaseState        jumpState;
    public BaseState        evadeState;
	public State_Hit        hitState;
	public State_HitBack    hitBackState;
	public State_HitFly     hitFlyState;
	public State_StandUp    standUpState;
	public State_Block      blockState;
	
	/// <summary>
	/// Actions registered through AddAction, searched by actionName in list order; the first match
	/// wins in ExecuteActionState and GetActionStateByName.
	/// </summary>
	public List<State_Action> actionStates;
	/// <summary>
	/// Shared action reused for one-off animations; ExecuteAnyAnimActionState rewrites its data
	/// before each use.
	/// </summary>
	public State_Action       anyAnimAction;
	public State_Action_WaitBeHit waitBeHitSate;
	
	private CombatRole roleOwner;
	
	/// <summary>
	/// Name of the action that holds block; a key-up for this name ends the block instead of being
	/// routed to an action.
	/// </summary>
	public string blockActionName = string.Empty;
	
	public StateMachine(CombatRole o)
	{
		roleOwner = o;
		
		alarmState = new State_Alarm();
		alarmState.Init(roleOwner);
		
		idleState = new State_Idle();
		idleState.Init(roleOwner);
		
		runState = new State_Run();
		runState.Init(roleOwner);
		
		dieState = new State_Die();
		dieState.Init(roleOwner);
		
		jumpState = new State_Jump();
		jumpState.Init(roleOwner);

        evadeState = new State_Evade();
        evadeState.Init(roleOwner);
		
		hitState = new State_Hit();
		hitState.Init(roleOwner);
		
		hitBackState = new State_HitBack();
		hitBackState.Init(roleOwner);
		
		hitFlyState = new State_HitFly();
		hitFlyState.Init(roleOwner);
		
		standUpState = new State_StandUp();
		standUpState.Init(roleOwner);
		
		blockState = new State_Block();
		blockState.Init(roleOwner);
		
		actionStates = new List<State_Action>();
		
		anyAnimAction = new State_Action();
		anyAnimAction.Init(roleOwner);
		anyAnimAction.actionName = "ACTION_ANYANIM";
		
		waitBeHitSate = new State_Action_WaitBeHit();
		waitBeHitSate.Init(roleOwner);
		
		// Start in idle; CurrentState is still null, so no Exit runs and PreviousState stays null.
		ChangeState(idleState);
	}
	
	/// <summary>
	/// Disposes the state machine, exiting the current state.
	/// </summary>
	public void Dispose()
	{
		CurrentState.Exit();
	}
	
	/// <summary>
	/// Exxecutes this instance.
	/// </summary>
	public virtual void Execute()
	{
		if(GlobalState != null)
		{
			GlobalState.Execute();
		}
		
		if(CurrentState != null)
		{
			CurrentState.Execute();
		}
	}
	
	public virtual void ChangeState(BaseState newState)
	{
		if(newState == null) return;
		// Re-entering the current state is ignored, so Exit and Enter do not rerun; a caller that
		// needs a restart must pass through another state first, as ExecuteAnyAnimActionState
		// does.
		if(CurrentState != null &&  CurrentState == newState) return;
		
		PreviousState = CurrentState;
		
		// Exit runs before CurrentState changes, so the old state still sees itself as current.
		if (CurrentState != null) 
			CurrentState.Exit();
		CurrentState = newState;
		CurrentState.Enter();
	}
	
	public bool IsInState(BaseState state)
	{
		// Reference comparison against the state instances held in this machine.
		return CurrentState == state;
	}
	
	/// <summary>
	/// Creates an action state and appends it; the jump action name gets State_ActionJump.
	/// Duplicate names are allowed, but lookups only ever reach the first.
	/// </summary>
	public void AddAction(string actionName, string[] animList, float lastSkillTime, bool isIgnoreCB, int mp, int rage, float cooldown, bool isCallbackAction, string p1 = "")
	{
		State_Action action = null;
		if(actionName == "ACTION_ACTION_JUMP")
		{
			action = new State_ActionJump();
		}
		else
		{
			action = new State_Action();
		}
		action.Init(roleOwner);
		{
			// Replaces "UseItem" entries in place with the role's item-use animation, so the
			// caller's array changes too.
			for (int i = 0; i < animList.Length; i++)
			{
				if (animList[i].Equals("UseItem"))
				{
					animList[i] = roleOwner.modelManager.aniManager.animUseItem;
				}
			}
		}
		
		action.SetActionData(actionName, animList, lastSkillTime, isIgnoreCB, mp, rage, cooldown, p1);
		
		// Only callback actions forward their animation start to the role.
		if(isCallbackAction)
		{
			action.Event_OnAnimStart += new State_Action.Delegate_StateAction_OnAnimStart(roleOwner.OnActionAnimationStart);
		}
		
		actionStates.Add(action);
	}
	
	public void RemoveAction(string actionName)
	{
		// Walks backwards so RemoveAt does not skip the next element; every action with the name
		// is removed.
		for(int i = actionStates.Count - 1; i >= 0; i --)
		{
			if(actionStates[i].actionName == actionName)
			{
				// A new delegate to the same target and method compares equal, so this detaches
				// the handler added in AddAction; for an action added without it, the removal does
				// nothing.
				actionStates[i].Event_OnAnimStart -= new State_Action.Delegate_StateAction_OnAnimStart(roleOwner.OnActionAnimationStart);
				actionStates.RemoveAt(i);
			}
		}
	}
	
	public void ExecuteAnyAnimActionStateBySkillId(int id)
	{
		StaticData_SkillItem skillData= StaticDataManager.skillLib.GetSkillById(id);
		// An unknown skill id is ignored.
		if (skillData != null)
		{
			ExecuteAnyAnimActionState(skillData.skillAnimList, skillData.param1);
		}
	}
	
	public void ExecuteAnyAnimActionState(string animName, string p1 = "")
	{
		// Maps the placeholder names "UseItem" and "Revive" to this role's own animations before
		// wrapping the name in a one-element array.
		if (animName == "UseItem")
		{
			animName = roleOwner.modelManager.aniManager.animUseItem;
		}
		else if (animName == "Revive")
		{
			animName = roleOwner.modelManager.aniManager.animRevive;
		}
		ExecuteAnyAnimActionState(new string[]{animName}, p1);
	}
	
	public void ExecuteAnyAnimActionState(string[] animList, string p1 = "")
	{
		anyAnimAction.SetActionData(string.Empty, animList, 
			Time.time, false, 0, 0, 0, p1);
		
		// Passing through idle forces anyAnimAction to Exit and Enter again even when it is
		// already current, since ChangeState ignores a switch to the current state.
		ChangeState(idleState);
		ChangeState(anyAnimAction);
	}
	
	public void ExecuteActionState(string aName, bool isKeyDown)
	{
		// Releasing the key bound to the active block ends it and clears the name; no action state
		// is looked up.
		if(aName == blockActionName && !isKeyDown)
		{
			blockState.OnStartFinishBlock();
			blockActionName = string.Empty;
			return;
		}
		
		for(int i = 0; i < actionStates.Count; i ++)
		{
			if(actionStates[i].actionName == aName)
			{
				// A new action starts only on key-down, only when its condition holds, and only if
				// the current state is not an action, the role can break, or the action ignores
				// that rule.
				if(CurrentState != actionStates[i])
				{
					if(actionStates[i].IsConditionOk())
					{				
						if (!(CurrentState is State_Action) || roleOwner.roleStatus.canBreak.curStatus 
							|| actionStates[i].isIgnoreCanBreak)
						{
							if (isKeyDown)
								ChangeState(actionStates[i]);
						}
					}
				}
				else
				{
					// The action already running receives the press or release itself.
					if (isKeyDown)
						actionStates[i].OnBTNPressAgain();
					else 
						actionStates[i].OnBTNReleased();
				}
				
				// Only the first action with this name is handled.
				break;
			}
		}
	}
	
	public State_Action GetActionStateByName(string actionName)
	{
		for(int i = 0; i < actionStates.Count; i ++)
		{
			if(actionStates[i].actionName == actionName)
			{
				return actionStates[i];
			}
		}
		
		// Null when no action has this name.
		return null;
	}
	
	public void EnterHitState(Vector2 hitDir)
	{
		// Hits do not interrupt a role already in hit-fly.
		if(CurrentState == hitFlyState)
		{
			return;
		}
		
		if(CurrentState.Equals(blockState))
		{
			// Blocks a hit whose x direction points against the facing or has no x part: facing
			// right with hitDir.x = -1 is blocked, while hitDir.x = 1 falls through to the hit
			// state.
			if(hitDir.x > 0 && (! roleOwner.roleMovement.facingRight) ||
				(hitDir.x < 0 && roleOwner.roleMovement.facingRight) || 
				hitDir.x == 0)
			{
				blockState.PlayHitAnim();
				return;
			}
		}
		
		if(CurrentState != hitState)
		{
			ChangeState(hitState);
		}
		else
		{
			// Already in hit: restart its animation, since ChangeState would skip re-entering.
			hitState.ReplayHitAnimation();	
		}
	}
	
	public void EnterHitBackState(Vector2 moveDir, float time, TweenLiteDesc.EaseType ease)
	{
		if(CurrentState == hitFlyState)
		{
			return;
		}
		
		// Same block test as EnterHitState, applied to the movement direction.
		if(CurrentState.Equals(blockState))
		{
			if(moveDir.x > 0 && (! roleOwner.roleMovement.facingRight) ||
				(moveDir.x < 0 && roleOwner.roleMovement.facingRight) || 
				moveDir.x == 0)
			{
				blockState.PlayHitAnim();
				return;
			}
		}
		
		if(CurrentState != hitBackState)
		{
			ChangeState(hitBackState);
		}
		else
		{
			hitBackState.ReplayHitBackAnimation();	
		}
		
		// Called for both a fresh and a repeated hit-back, so each gets the new direction, time
		// and easing.
		hitBackState.OnStartHitback(moveDir, time, ease);
	}
	
	public void EnterHitFly(float startSpeed, Vector2 mDir, BodyPart ignorePart = null)
	{
		// Block test as in EnterHitState, skipped for a dead role; unlike the other hits, hit-fly
		// can restart itself.
		if(CurrentState.Equals(blockState) && !roleOwner.isDie)
		{
			if(mDir.x > 0 && (! roleOwner.roleMovement.facingRight) ||
				(mDir.x < 0 && roleOwner.roleMovement.facingRight) || 
				mDir.x == 0)
			{
				blockState.PlayHitAnim();
				return;
			}
		}
		
		if(CurrentState != hitFlyState)
		{
			ChangeState(hitFlyState);
		}
		else
		{
			hitFlyState.ReplayHitFlyAnimation();	
		}
		
		// Applied on every call, including when hit-fly was already running.
		hitFlyState.OnStartHitFly(startSpeed, mDir, ignorePart);
	}
	
	public void EnterWaitBeHit(string hAnim, string fAnim, string cAnim, string p)
	{
		// Animations are set first; if this state is already current, ChangeState skips Enter, so
		// only the stored animations change.
		waitBeHitSate.SetAnim(hAnim, fAnim, cAnim, p);
		
		ChangeState(waitBeHitSate);
	}
}
