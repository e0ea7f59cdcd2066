/*
 * Holds the owning role and offers empty Enter, Execute and Exit hooks to override.
 */
using UnityEngine;

public class BaseState
{
	public CombatRole roleOwner;
	
	public virtual void Init(CombatRole owner)
	{
		roleOwner = owner;
	}
	
	public virtual void Enter()
	{}
	public virtual void Execute()
	{}
	public virtual void Exit()
	{}
}
