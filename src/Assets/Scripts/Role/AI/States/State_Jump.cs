/// <summary>
/// Plays the jump animation once and returns to idle when that entry completes, ignoring
/// completions from other entries.
/// </summary>
public class State_Jump : BaseState
{
	Spine.TrackEntry entry;

	public override void Enter()
	{
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animJump, false);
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
