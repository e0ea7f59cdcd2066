//plays the die animation (and the disappearing one of roles that vanish), then the role is told it is over.
public class State_Die : BaseState
{
	Spine.TrackEntry entry;

	public override void Enter()
	{
		roleOwner.roleStatus.canAttack.curStatus = false;
		if (!roleOwner.roleData.isDieAnim)
		{
			roleOwner.OnDieFinished();
			return;
		}
		entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animDie, false);
		entry.Complete += OnAnimComplete;
	}

	void OnAnimComplete(Spine.TrackEntry e)
	{
		if (e != entry || !roleOwner.roleStateMachine.IsInState(this))
		{
			return;
		}
		if (roleOwner.roleData.isDieDisappear && e.Animation.Name != roleOwner.modelManager.aniManager.animDieDisappear)
		{
			entry = roleOwner.modelManager.PlayAnimation(roleOwner.modelManager.aniManager.animDieDisappear, false);
			entry.Complete += OnAnimComplete;
			return;
		}
		roleOwner.OnDieFinished();
	}
}
