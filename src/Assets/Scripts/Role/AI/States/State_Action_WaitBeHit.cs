/*
 * Enter sets an end time and turns damage off while the looping hold animation plays. Execute ends
 * with the finish animation at the end time, OnBeHit with the counter animation, and completion of
 * either one returns to idle.
 */
using UnityEngine;

//a counter stance: holds for a while untouchable; a hit meanwhile is answered with the counter animation, else it ends with the finish one.
public class State_Action_WaitBeHit : BaseState
{
	string holdAnim;
	string finishAnim;
	string counterAnim;
	float holdTime;
	float endTime;
	Spine.TrackEntry entry;

	public void SetAnim(string hAnim, string fAnim, string cAnim, string p)
	{
		holdAnim = hAnim;
		finishAnim = fAnim;
		counterAnim = cAnim;
		// The hold time is parsed from the string p; Enter adds it to Time.time.
		holdTime = Fun.GetFloat(p);
	}

	public override void Enter()
	{
		endTime = Time.time + holdTime;
		roleOwner.roleStatus.canTakeDamage.curStatus = false;
		entry = roleOwner.modelManager.PlayAnimation(holdAnim, true);
	}

	public override void Exit()
	{
		// The stored basic status is restored rather than true.
		roleOwner.roleStatus.canTakeDamage.curStatus = roleOwner.roleStatus.canTakeDamage.basicStatus;
	}

	public override void Execute()
	{
		// Only the hold animation loops, so once either ending starts neither check fires again.
		if (entry.Loop && Time.time >= endTime)
		{
			PlayEnd(finishAnim);
		}
	}

	public void OnBeHit()
	{
		if (entry.Loop)
		{
			PlayEnd(counterAnim);
		}
	}

	void PlayEnd(string anim)
	{
		entry = roleOwner.modelManager.PlayAnimation(anim, false);
		entry.Complete += OnAnimComplete;
	}

	void OnAnimComplete(Spine.TrackEntry e)
	{
		if (e == entry && roleOwner.roleStateMachine.IsInState(this))
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.idleState);
		}
	}
}
