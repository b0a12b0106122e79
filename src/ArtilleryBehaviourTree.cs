/*
 * Sets an artillery entity's action state on each tick. Setup must run first to store the entity
 * and create the wait stopwatch. Each TickBehaviour call then checks the cases in priority order:
 * an enemy in range leads to attacking, an aggro target or a move target leads to moving, and
 * otherwise the state falls back to Idle. An entity held by the player is left untouched. At game
 * over the moving, attacking and spawning behaviours are switched off, but evaluation still
 * continues below.
 */
using Warzone;

public class ArtilleryBehaviourTree : IBehaviourTree
{
	private Entity Entity;

	private Warzone.System.Stopwatch WaitBeforeMoveWatch;

	private float TimeWaited;

	/// <summary>
	/// Duration passed to the stopwatch before an animated artillery piece may leave a non-moving
	/// state; its unit is whatever Stopwatch.Start expects.
	/// </summary>
	private float TimeWaitBeforeMove = 1f;

	public ArtilleryBehaviourTree()
	{
	}

	public void Setup(Entity entity)
	{
		this.Entity = entity;
		WaitBeforeMoveWatch = new Warzone.System.Stopwatch();
	}

	public void TickBehaviour()
	{
		EvaluateBehaviourTree();
	}

	private void EvaluateBehaviourTree()
	{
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
			if (Entity.Model.IsAnimated)
			{
				// Animated artillery halts first: any state other than Attacking or StopMoving
				// becomes StopMoving, and it switches to Attacking only once the animator reports
				// Idle. This can happen within the same tick if the animator is already idle.
				if (Entity.Model.CurrentActionState != EntityActionState.Attacking && Entity.Model.CurrentActionState != EntityActionState.StopMoving)
				{
					Entity.Model.CurrentActionState = EntityActionState.StopMoving;
				}
				if (Entity.Model.CurrentActionState == EntityActionState.StopMoving && Entity.Model.AnimatorState == AnimatorState.Idle)
				{
					Entity.Model.CurrentActionState = EntityActionState.Attacking;
				}
			}
			else if (Entity.Model.CurrentActionState != EntityActionState.Attacking)
			{
				Entity.Model.CurrentActionState = EntityActionState.Attacking;
			}
		}
		else if (Entity.Model.CurrentAggroTarget != null)
		{
			// The aggro target takes priority over the move target, so path following and waypoint
			// behaviours are turned off while chasing.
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
			CheckMovingCondition();
		}
		else if (Entity.Model.MoveTarget != null)
		{
			if (Entity.Controller.HasBehaviour("FollowPath"))
			{
				Entity.Controller.SetBehaviourActivation("FollowPath", true);
			}
			if (Entity.Controller.HasBehaviour("GoToWaypoint"))
			{
				Entity.Controller.SetBehaviourActivation("GoToWaypoint", true);
			}
			CheckMovingCondition();
		}
		else if (Entity.Model.CurrentActionState != EntityActionState.Idle)
		{
			Entity.Model.CurrentActionState = EntityActionState.Idle;
		}
	}

	private void CheckMovingCondition()
	{
		if (Entity.Model.IsAnimated)
		{
			if (Entity.Model.CurrentActionState == EntityActionState.Moving)
			{
				return;
			}
			if (Entity.Model.CurrentActionState == EntityActionState.StartMoving)
			{
				if (Entity.Model.AnimatorState == AnimatorState.Moving)
				{
					Entity.Model.CurrentActionState = EntityActionState.Moving;
				}
			}
			else
			{
				// Worked case: the state is Attacking and there is an aggro target. The first call
				// only starts the stopwatch, and later calls update it. Once TimeIsUp, the state
				// becomes StartMoving and the watch stops so the next wait starts fresh. After
				// that the animator must report Moving before Moving is set.
				bool waitIsOver = false;
				if (!WaitBeforeMoveWatch.Running)
				{
					WaitBeforeMoveWatch.Start(TimeWaitBeforeMove);
				}
				else
				{
					WaitBeforeMoveWatch.UpdateTime();
					waitIsOver = WaitBeforeMoveWatch.TimeIsUp;
				}
				if (waitIsOver && Entity.Model.CurrentActionState != EntityActionState.StartMoving)
				{
					Entity.Model.CurrentActionState = EntityActionState.StartMoving;
					WaitBeforeMoveWatch.Stop();
				}
			}
		}
		else
		{
			Entity.Model.CurrentActionState = EntityActionState.Moving;
		}
	}
}
