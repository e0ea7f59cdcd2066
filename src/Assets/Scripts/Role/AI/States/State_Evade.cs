/*
 * Enter makes the role miss hits, tweens it 2.5 units over 0.3 s and plays the evade animation.
 * Exit clears the miss flag and stops the tween, and completion returns to idle.
 */
using UnityEngine;

//a quick dodge along the move (or facing) direction; hits miss meanwhile.
public class State_Evade : BaseState
{
	const float EVADE_DISTANCE = 2.5f;
	const float EVADE_TIME = 0.3f;

	Spine.TrackEntry entry;
	TweenLiteDesc moveTween;

	public override void Enter()
	{
		roleOwner.roleAttr.isMiss = true;
		// The move direction is normalized, so diagonal input still dodges 2.5 units; with no
		// input the dodge follows the facing, e.g. facing left gives (-1,0).
		Vector2 dir = roleOwner.curMoveDir != Vector2.zero ? roleOwner.curMoveDir.normalized : new Vector2(roleOwner.roleMovement.facingRight ? 1 : -1, 0);
		Vector3 from = roleOwner.position;
		moveTween = TweenLiteUtils.instance.Tween(from, from + (Vector3)(dir * EVADE_DISTANCE), EVADE_TIME, TweenLiteDesc.EaseType.EaseOut, roleOwner.roleMovement.SetPosition);
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animEvade, false);
		entry.Complete += OnAnimComplete;
	}

	public override void Exit()
	{
		roleOwner.roleAttr.isMiss = false;
		TweenLiteUtils.instance.StopTween(moveTween);
	}

	void OnAnimComplete(Spine.TrackEntry e)
	{
		if (e == entry && roleOwner.roleStateMachine.IsInState(this))
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.idleState);
		}
	}
}
