/*
 * Loops the fly animation while Execute moves the role along flyDir, slowing it by 10 per scaled
 * second, then plays the landing animation and goes to standUpState.
 */
using UnityEngine;

//thrown away: flies along the hit, slowing down, lands and stands up.
public class State_HitFly : BaseState
{
	const float DECELERATION = 10f;

	Spine.TrackEntry entry;
	Vector2 flyDir;
	float speed;

	public override void Enter()
	{
		ReplayHitFlyAnimation();
	}

	public void ReplayHitFlyAnimation()
	{
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animHitFly, true);
	}

	public void OnStartHitFly(float startSpeed, Vector2 mDir, BodyPart ignorePart)
	{
		speed = startSpeed;
		flyDir = mDir.normalized;
	}

	public override void Execute()
	{
		if (speed <= 0)
		{
			return;
		}
		float dt = Time.deltaTime * TimeManager.timeScale;
		roleOwner.roleMovement.SetPosition(roleOwner.position + (Vector3)(flyDir * speed * dt));
		speed -= DECELERATION * dt;
		// e.g. a start speed of 5 stops after 0.5 scaled seconds, about 1.25 units away. The
		// landing starts once, because Execute returns early once speed is zero or below.
		if (speed <= 0)
		{
			entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animHitFlyLand, false);
			entry.Complete += OnLandComplete;
		}
	}

	void OnLandComplete(Spine.TrackEntry e)
	{
		if (e == entry && roleOwner.roleStateMachine.IsInState(this))
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.standUpState);
		}
	}
}
