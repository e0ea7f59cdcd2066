/*
 * Loops the idle animation and switches to run as soon as there is a move direction and the role
 * may move.
 */
using UnityEngine;

public class State_Idle : BaseState
{
	public override void Enter()
	{
		roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animIdle, true);
	}

	public override void Execute()
	{
		if (roleOwner.curMoveDir != Vector2.zero && roleOwner.roleStatus.canMove.curStatus)
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.runState);
		}
	}
}
