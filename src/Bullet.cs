/*
 * Projectile aimed at one target entity that deals damage only when it touches that entity,
 * ignoring collisions with any other entity. Setup subscribes to the target's OnDestroyed. That
 * subscription is removed either when the target is destroyed, which also fires this projectile's
 * destroy event, or when the hit lands.
 */
using UnityEngine;

public class Bullet : ProjectileBase
{
    public Bullet() { }

    public override void Setup(Entity targetEntity, PlayerSlot playerDealingDmg, DamageDefinition dmgDef)
    {
        base.Setup(targetEntity, playerDealingDmg, dmgDef);
        TargetEntity.Model.OnDestroyed += HandleTargetDestroyed;

        if (ProjectileBody != null)
        {
            // Orients the body toward TargetLocation once at setup.
            ProjectileBody.transform.LookAt(TargetLocation);
        } else
        {
            Debug.Log(transform.name + " has no Projectile Body");
        }
    }

    void HandleTargetDestroyed(Entity destroyedEntity)
    {
        TargetEntity.Model.OnDestroyed -= HandleTargetDestroyed;

        FireOnDestroy();
    }

    protected override void UpdateProjectile()
    {
        base.UpdateProjectile();
    }

    protected override void HandleProjectileCollided(Collider2D targetHit)
    {
        Entity e = targetHit.gameObject.GetComponent<Entity>();

        if(e == null)
        {
            return;
        }

        // Without a target, no collision counts as a hit.
        if (TargetEntity == null)
        {
            return;
        }

        if (e.gameObject == TargetEntity.gameObject)
        {
            // Unsubscribing before dealing damage means a kill from this hit does not also run
            // HandleTargetDestroyed.
            TargetEntity.Model.OnDestroyed -= HandleTargetDestroyed;

            DealDamage();
            PlayOnHitEffect();
        }
    }

    protected override void DealDamage()
    {
        // The hit event fires before the base class applies the damage.
        FireOnHitTarget();

        base.DealDamage();
    }
}
