/*
 * Plays a random hit animation and returns to idle when it completes; ReplayHitAnimation restarts
 * it for a new hit, and the old completion is ignored.
 */
using UnityEngine;

public class State_Hit : BaseState
{
	Spine.TrackEntry entry;

	public override void Enter()
	{
		ReplayHitAnimation();
	}

	public void ReplayHitAnimation()
	{
		string[] hitList = roleOwner.modelManager.aniManager.animHitList;
		entry = roleOwner.modelManager.PlayAnimation(hitList[Random.Range(0, hitList.Length)], false);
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
