/*
 * Guard state that loops the block-idle animation. PlayHitAnim plays a random block-hit and
 * returns to the loop through Enter, and OnStartFinishBlock plays the lowering animation, then
 * goes to idle.
 */
using UnityEngine;

//holds the guard: hits from the front only play the block-hit animation; finishing plays the lowering one.
public class State_Block : BaseState
{
	Spine.TrackEntry entry;

	public override void Enter()
	{
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animBlockIdle, true);
	}

	public void PlayHitAnim()
	{
		string[] hitList = roleOwner.modelManager.aniManager.animBlockHitList;
		entry = roleOwner.modelManager.PlayAnimation(hitList[Random.Range(0, hitList.Length)], false);
		entry.Complete += OnHitComplete;
	}

	public void OnStartFinishBlock()
	{
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animBlockFinish, false);
		entry.Complete += OnFinishComplete;
	}

	void OnHitComplete(Spine.TrackEntry e)
	{
		if (e == entry && roleOwner.roleStateMachine.IsInState(this))
		{
			// Re-entering only restarts the looping guard animation, since Enter does nothing
			// else.
			Enter();
		}
	}

	void OnFinishComplete(Spine.TrackEntry e)
	{
		if (e == entry && roleOwner.roleStateMachine.IsInState(this))
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.idleState);
		}
	}
}
