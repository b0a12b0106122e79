/*
 * Switches a stationary entity between Attacking and Idle each tick, depending only on whether an
 * enemy is in range; Setup must store the entity before the first TickBehaviour.
 */
using Warzone;

public class DummyBuildingBehaviourTree : IBehaviourTree
{
	private Entity Entity;

	public DummyBuildingBehaviourTree()
	{
	}

	public void Setup(Entity entity)
	{
		this.Entity = entity;
	}

	public void TickBehaviour()
	{
		EvaluateDummyBehaviourTree();
	}

	private void EvaluateDummyBehaviourTree()
	{
		// At game over the attacking and spawning behaviours are disabled, yet the range check
		// below still runs and can still set Attacking.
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
				Entity.Model.CurrentActionState = EntityActionState.Attacking;
			}
		}
		else if (Entity.Model.CurrentActionState != EntityActionState.Idle)
		{
			Entity.Model.CurrentActionState = EntityActionState.Idle;
		}
	}
}
