/*
 * Plays the hit-back animation and returns to idle on completion, while OnStartHitback slides the
 * role by moveDir over the given time.
 */
using UnityEngine;

//knocked back: slides by the hit's move while the hit-back animation plays.
public class State_HitBack : BaseState
{
	Spine.TrackEntry entry;
	TweenLiteDesc moveTween;

	public override void Enter()
	{
		ReplayHitBackAnimation();
	}

	public override void Exit()
	{
		// Stops the slide so that leaving the state early leaves the role where it is.
		TweenLiteUtils.instance.StopTween(moveTween);
	}

	public void ReplayHitBackAnimation()
	{
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animHitBack, false);
		entry.Complete += OnAnimComplete;
	}

	public void OnStartHitback(Vector2 moveDir, float time, TweenLiteDesc.EaseType ease)
	{
		// Stopping the previous tween first lets a new hit replace the slide instead of two tweens
		// setting the position.
		TweenLiteUtils.instance.StopTween(moveTween);
		Vector3 from = roleOwner.position;
		moveTween = TweenLiteUtils.instance.Tween(from, from + (Vector3)moveDir, time, ease, roleOwner.roleMovement.SetPosition);
	}

	void OnAnimComplete(Spine.TrackEntry e)
	{
		if (e == entry && roleOwner.roleStateMachine.IsInState(this))
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.idleState);
		}
	}
}
