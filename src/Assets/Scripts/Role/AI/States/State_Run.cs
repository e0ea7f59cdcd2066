/*
 * Run state of the role state machine: loops the run animation on entry, then each frame turns and
 * moves the role along curMoveDir.
 */
using UnityEngine;

public class State_Run : BaseState
{
	public override void Enter()
	{
		roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animRun, true);
	}

	public override void Execute()
	{
		// No direction or a blocked move drops back to idle before any step is taken.
		if (roleOwner.curMoveDir == Vector2.zero || !roleOwner.roleStatus.canMove.curStatus)
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.idleState);
			return;
		}
		roleOwner.roleMovement.UpdateFacing(roleOwner.curMoveDir);
		// The step uses game time, so TimeManager.timeScale speeds up or slows down running.
		roleOwner.roleMovement.Move(roleOwner.curMoveDir, Time.deltaTime * TimeManager.timeScale);
	}
}
