/*
 * Runs the deploy countdown. Dropping the entity starts a stopwatch for the configured DeployTime
 * and sets the Deploying state. Each update copies the elapsed time into the model, and the
 * stopwatch's time-up event calls Model.Deploy.
 */
using UnityEngine;
using Warzone.System;
using TrueSync;

public class EntityControlBehaviour_DeployTime : EntityBehaviourBase<EntityController>
{
    private Stopwatch DeployWatch;

    protected override void SetBehaviourId()
    {
        BehaviourId = "DeployTime";
    }

    private void StartTimer()
    {
        DeployWatch = new Stopwatch();
        DeployWatch.Start(Model.EntityConfig.DeployTime.AsFloat());

        DeployWatch.OnTimeIsUp += HandleDeployTimeUp;
    }

    private void HandleDeployTimeUp()
    {
        Model.Deploy();
    }

    public override void UpdateBehaviour()
    {
        // There is no stopwatch before the first drop, so updates do nothing until then.
        if (IsEnabled == false || DeployWatch == null)
        {
            return;
        }

        DeployWatch.UpdateTime();
        Model.CurrentDeployTime = (FP)DeployWatch.TimePastSinceStart;
    }

    protected override void HandleEntityDeployed()
    {

    }

    protected override void HandleEntityDropped()
    {
        StartTimer();
        Model.CurrentActionState = EntityActionState.Deploying;
    }

    protected override void HandleUnitDesroyed(Entity destroyedEntity)
    {
        if (DeployWatch == null)
        {
            return;
        }

        // Halts the countdown when the entity is destroyed.
        DeployWatch.Stop();
    }
}
