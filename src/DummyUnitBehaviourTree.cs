/*
 * Chooses a simple unit's action state each tick, after Setup has stored the entity. It attacks
 * when an enemy is in range, otherwise moves toward an aggro target or a move target, otherwise
 * goes Idle. Unlike the artillery tree, it neither halts before attacking nor waits before moving.
 * The aggro and move-target branches share identical movement steps and differ only in which
 * controller behaviours they switch on or off.
 */
using Warzone;

public class DummyUnitBehaviourTree : IBehaviourTree
{
	private Entity Entity;

	public DummyUnitBehaviourTree()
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
		// A held unit is left entirely to the player, so even the game-over shutdown below is
		// skipped while it is held.
		if (Entity.Model.CurrentActionState == EntityActionState.HeldByPlayer)
		{
			return;
		}
		if (Level.Instance != null && Level.Instance.CurrentGameState == GameState.Over)
		{
			if (Entity.View.HasBehaviour("Moving"))
			{
				Entity.View.SetBehaviourActivation("Moving", false);
			}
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
		else if (Entity.Model.CurrentAggroTarget != null)
		{
			if (Entity.Controller.HasBehaviour("Aggro"))
			{
				Entity.Controller.SetBehaviourActivation("Aggro", true);
			}
			if (Entity.Controller.HasBehaviour("FollowPath"))
			{
				Entity.Controller.SetBehaviourActivation("FollowPath", false);
			}
			if (Entity.Controller.HasBehaviour("GoToWaypoint"))
			{
				Entity.Controller.SetBehaviourActivation("GoToWaypoint", false);
			}
			// Animated units pass through StartMoving and switch to Moving only once the animator
			// is in its moving state. Both checks run in the same tick, so a unit whose animator
			// is already moving goes from Idle to Moving in a single call.
			if (Entity.Model.IsAnimated)
			{
				if (Entity.Model.CurrentActionState != EntityActionState.StartMoving && Entity.Model.CurrentActionState != EntityActionState.Moving)
				{
					Entity.Model.CurrentActionState = EntityActionState.StartMoving;
				}
				if (Entity.Model.CurrentActionState == EntityActionState.StartMoving && Entity.Model.AnimatorState == AnimatorState.Moving)
				{
					Entity.Model.CurrentActionState = EntityActionState.Moving;
				}
			}
			else if (Entity.Model.CurrentActionState != EntityActionState.Moving)
			{
				// Unanimated units skip StartMoving and go straight to Moving.
				Entity.Model.CurrentActionState = EntityActionState.Moving;
			}
		}
		else if (Entity.Model.MoveTarget != null)
		{
			// Without an aggro target, path following and waypoint behaviours are switched back on
			// so the unit resumes its route.
			if (Entity.Controller.HasBehaviour("FollowPath"))
			{
				Entity.Controller.SetBehaviourActivation("FollowPath", true);
			}
			if (Entity.Controller.HasBehaviour("GoToWaypoint"))
			{
				Entity.Controller.SetBehaviourActivation("GoToWaypoint", true);
			}
			if (Entity.Model.IsAnimated)
			{
				if (Entity.Model.CurrentActionState != EntityActionState.StartMoving && Entity.Model.CurrentActionState != EntityActionState.Moving)
				{
					Entity.Model.CurrentActionState = EntityActionState.StartMoving;
				}
				if (Entity.Model.CurrentActionState == EntityActionState.StartMoving && Entity.Model.AnimatorState == AnimatorState.Moving)
				{
					Entity.Model.CurrentActionState = EntityActionState.Moving;
				}
			}
			else if (Entity.Model.CurrentActionState != EntityActionState.Moving)
			{
				Entity.Model.CurrentActionState = EntityActionState.Moving;
			}
		}
		else if (Entity.Model.CurrentActionState != EntityActionState.Idle)
		{
			Entity.Model.CurrentActionState = EntityActionState.Idle;
		}
	}
}
