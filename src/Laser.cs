/*
 * Beam drawn as a line from itself to the target's body on each update, with damage applied
 * whenever ApplyDamage is called. When the Increasing attack flag is set, every application adds
 * the starting damage value again and widens the beam.
 */
using UnityEngine;

public class Laser : ProjectileBase
{
    #region members
    [SerializeField]
    LineRenderer lineRenderer;

    [SerializeField]
    private GameObject onHitEffect;

    [SerializeField]
    private float beamStartPower = 0.2f;

    [SerializeField]
    private float beamIncrease = 0.1f;

    private int startDamageAmount;
    private AttackType attackType;
    private int hitCount = 0;
    #endregion

    #region public methods
    public Laser()
    {

    }

    public override void Setup(Entity targetEntity, PlayerSlot playerDealingDmg, DamageDefinition dmgDef)
    {
        base.Setup(targetEntity, playerDealingDmg, dmgDef);
        // Records the damage value at setup, so each increasing step adds this original amount
        // rather than the grown one.
        startDamageAmount = DamageDefinition.DamageValue;
    }

    public void setAttackType(AttackType _attackType)
    {
        attackType = _attackType;
    }

    protected override void UpdateProjectile()
    {
        lineRenderer.SetPosition(0, gameObject.transform.position);
        lineRenderer.SetPosition(1, TargetEntity.Model.Body.transform.position);
        if (onHitEffect != null)
        {
            onHitEffect.transform.position = TargetEntity.Model.Body.transform.position;
        }
    }

    public void ApplyDamage()
    {
        DealDamage();
    }

    protected override void DealDamage()
    {
        if (HasTargetEntity)
        {
            DamageHandler.DamageEntity(DamageDefinition, TargetEntity);
        }
        else
        {
            DamageHandler.DamageAllEnemyEntitiesAtLocation(DamageDefinition, TargetLocation);
        }

        // Example with a start value of 10, beamStartPower 0.2 and beamIncrease 0.1: the first hit
        // deals 10, then raises the value to 20 and sets width 0.2. The second deals 20, raises it
        // to 30 and sets width 0.3.
        if((attackType & AttackType.Increasing) != AttackType.None)
        {
            // This writes to the DamageDefinition object itself, so the raised value carries over
            // to later calls.
            DamageDefinition.DamageValue += startDamageAmount;
            var newWidth = (beamStartPower + (beamIncrease * hitCount));
            lineRenderer.SetWidth(newWidth, newWidth);
            hitCount++;
        }
    }
    #endregion
}
