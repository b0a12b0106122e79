/*
 * Controls a hiding rocket tower each tick, after Setup has stored the entity. It unhides and then
 * attacks while an enemy is in range, and hides back to Idle when none is. At game over, attacking
 * and spawning are disabled, but the state logic still runs.
 */
using Warzone;

public class RocketTowerBehaviourTree : IBehaviourTree
{
	private Entity Entity;

	public RocketTowerBehaviourTree()
	{
	}

	public void Setup(Entity entity)
	{
		this.Entity = entity;
	}

	public void TickBehaviour()
	{
		EvaluateBehaviourTree();
	}

	private void EvaluateBehaviourTree()
	{
		if (Level.Instance != null && Level.Instance.CurrentGameState == GameState.Over)
		{
			if (Entity.Controller.HasBehaviour("Attacking"))
			{
				Entity.Controller.SetBehaviourActivation("Attacking", false);
			}
			if (Entity.Controller.HasBehaviour("SpawnUnits"))
			{
				Entity.Controller.SetBehaviourActivation("SpawnUnits", false);
			}
		}
		if (Entity.Model.EnemyIsInRange())
		{
			if (Entity.Model.CurrentActionState != EntityActionState.Attacking)
			{
				// Reaching Attacking takes at least two ticks: the first sets Unhide, and a later
				// one with the animator at Idle sets Attacking.
				if (Entity.Model.CurrentActionState != EntityActionState.Unhide)
				{
					Entity.Model.CurrentActionState = EntityActionState.Unhide;
				}
				else if (Entity.Model.AnimatorState == AnimatorState.Idle)
				{
					Entity.Model.CurrentActionState = EntityActionState.Attacking;
				}
			}
		}
		else if (Entity.Model.CurrentActionState != EntityActionState.Idle)
		{
			// Out of range, Deploying drops straight to Idle and Unhide reverses to Hide. Any
			// other state, such as Attacking, waits for the first attack handler to be idle and
			// then hides. Hide becomes Idle on the next tick.
			if (Entity.Model.CurrentActionState == EntityActionState.Deploying)
			{
				Entity.Model.CurrentActionState = EntityActionState.Idle;
			}
			else if (Entity.Model.CurrentActionState == EntityActionState.Unhide)
			{
				Entity.Model.CurrentActionState = EntityActionState.Hide;
			}
			else if (Entity.Model.CurrentActionState != EntityActionState.Hide)
			{
				if (Entity.Model.AttackHandlers[0].IsIdle)
				{
					Entity.Model.CurrentActionState = EntityActionState.Hide;
				}
			}
			else
			{
				Entity.Model.CurrentActionState = EntityActionState.Idle;
			}
		}
	}
}
