/*
 * Adds a forward leap to an action: Enter tweens the role 3 units times model size along its
 * facing over 0.4 s, and Exit stops the tween.
 */
using UnityEngine;

//a skill that leaps forward while it plays.
public class State_ActionJump : State_Action
{
	const float JUMP_DISTANCE = 3f;
	const float JUMP_TIME = 0.4f;

	TweenLiteDesc moveTween;

	public override void Enter()
	{
		base.Enter();
		Vector3 from = roleOwner.position;
		Vector3 to = from + new Vector3(roleOwner.roleMovement.facingRight ? JUMP_DISTANCE : -JUMP_DISTANCE, 0, 0) * roleOwner.modelManager.size;
		moveTween = TweenLiteUtils.instance.Tween(from, to, JUMP_TIME, TweenLiteDesc.EaseType.EaseOut, roleOwner.roleMovement.SetPosition);
	}

	public override void Exit()
	{
		TweenLiteUtils.instance.StopTween(moveTween);
		base.Exit();
	}
}
