/*
 * Strike that lands after a delay instead of travelling: Delay is the lifetime watch's single
 * interval, and when it is reached HandleDelayUp deals damage and then fires the hit event.
 */
using UnityEngine;

public class DelayedDirektStrike : ProjectileBase
{
    public int Delay = 0;

    public DelayedDirektStrike()
    {

    }

    public override void Setup(Entity targetEntity, PlayerSlot playerDealingDamage, DamageDefinition dmgDef)
    {
        base.Setup(targetEntity, playerDealingDamage, dmgDef);

        // we want to show the effect!
        targetEntity.Model.OnDestroyed -= FireOnDestroy;


        LifetimeWatch.StartWithSingleInerval(Lifetime, Delay);

        LifetimeWatch.OnIntervalReached += HandleDelayUp;
    }

    void HandleDelayUp()
    {
        base.DealDamage();
        FireOnHitTarget();
    }

    /// <summary>
    /// Does not run the base update.
    /// </summary>
    protected override void UpdateProjectile()
    {
        if (!enabled)
        {
            return;
        }
    }
}
