using UnityEngine;

//a monster spots its first target: it stops and plays its alarm once.
public class State_Alarm : BaseState
{
	Spine.TrackEntry entry;

	public override void Enter()
	{
		roleOwner.isEnterAlarmState = false;
		roleOwner.curMoveDir = Vector2.zero;
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animAlarm, false);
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
