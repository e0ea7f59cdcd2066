/*
 * Runs a skill made of several animations. Enter spends MP and rage, stamps lastSkillTime, clears
 * canBreak and starts the first animation. Each completion moves to the next animation if the
 * button is held or was pressed again; otherwise the role returns to idle, and Exit restores
 * canBreak. IsConditionOk gates entry on attack status, cooldown and resources.
 */
using UnityEngine;

//a skill: plays its animations one after another while the button is pressed again or held (an AI holds it to the end); each start strikes.
public class State_Action : BaseState
{
	public delegate void Delegate_StateAction_OnAnimStart(State_Action action);
	public event Delegate_StateAction_OnAnimStart Event_OnAnimStart;

	public string actionName;
	public string[] animList;
	/// <summary>
	/// Time.time of the last Enter; the cooldown is counted from it.
	/// </summary>
	public float lastSkillTime;
	public bool isIgnoreCanBreak;
	public int needMP;
	public int needRage;
	public float cooldown;
	public string param1;

	protected Spine.TrackEntry entry;
	int animIdx;
	bool isBTNDown;
	bool isComboQueued;

	public void SetActionData(string aName, string[] anims, float lastTime, bool isIgnoreCB, int mp, int rage, float cd, string p1)
	{
		actionName = aName;
		animList = anims;
		lastSkillTime = lastTime;
		isIgnoreCanBreak = isIgnoreCB;
		needMP = mp;
		needRage = rage;
		cooldown = cd;
		param1 = p1;
	}

	//cooldown is stretched by the role's cooldown percent.
	public float CurCooldown()
	{
		// e.g. cooldown 4 with a cooldown attribute of -25 gives 4*75/100 = 3 seconds; +50 gives
		// 6.
		return cooldown * (100f + roleOwner.roleAttr.cooldown.current) / 100f;
	}

	public bool IsConditionOk()
	{
		return roleOwner.roleStatus.canAttack.curStatus
			&& Time.time >= lastSkillTime + CurCooldown()
			&& roleOwner.roleAttr.curMP >= needMP && roleOwner.roleAttr.curRage >= needRage;
	}

	public override void Enter()
	{
		lastSkillTime = Time.time;
		roleOwner.roleAttr.AdjustMP(-needMP);
		roleOwner.roleAttr.SetCurRage(roleOwner.roleAttr.curRage - needRage);
		roleOwner.roleStatus.canBreak.curStatus = false;
		roleOwner.aiManager.OnActionActived(actionName);
		// Entry counts as a fresh press, so the second animation follows if the button is still
		// held when the first one completes.
		isBTNDown = true;
		isComboQueued = false;
		animIdx = 0;
		PlayCurAnim();
	}

	public override void Exit()
	{
		roleOwner.roleStatus.canBreak.curStatus = true;
		if (roleOwner.aiManager.isAIWorking)
		{
			roleOwner.aiManager.OnActionFinished(actionName);
		}
	}

	public void OnBTNPressAgain()
	{
		isBTNDown = true;
		isComboQueued = true;
	}

	public void OnBTNReleased()
	{
		isBTNDown = false;
	}

	void PlayCurAnim()
	{
		entry = roleOwner.modelManager.PlayAnimation(animList[animIdx], false);
		// Each new entry gets the handler; OnAnimComplete compares against entry, so completions
		// of replaced animations are ignored.
		entry.Complete += OnAnimComplete;
		if (Event_OnAnimStart != null)
		{
			Event_OnAnimStart(this);
		}
	}

	void OnAnimComplete(Spine.TrackEntry e)
	{
		if (e != entry || !roleOwner.roleStateMachine.IsInState(this))
		{
			return;
		}
		animIdx++;
		// e.g. with three animations, a held button or a queued press after the first plays the
		// second. A queued press is used up, so a single tap adds only one more animation.
		if (animIdx < animList.Length && (isBTNDown || isComboQueued))
		{
			isComboQueued = false;
			PlayCurAnim();
		}
		else
		{
			roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.idleState);
		}
	}
}
