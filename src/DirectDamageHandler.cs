/*
 * Damage handler for single targets: DamageEntity passes one Damage, tagged with the dealing slot,
 * straight to the entity's controller, while both location-based methods only log an error.
 */
using UnityEngine;

public class DirectDamageHandler : IDamageHandler
{
    #region properties
    public PlayerSlot EnemyPlayerSlot { get; private set; }
    public PlayerSlot PlayerDealingDamage { get; private set; }
    #endregion

    #region constructors
    public DirectDamageHandler(PlayerSlot playerDealingDmg, PlayerSlot enemyPlayer)
    {
        PlayerDealingDamage = playerDealingDmg;
        EnemyPlayerSlot = enemyPlayer;
    }
    #endregion

    #region public methods

    /// <summary>
    /// The request is refused by logging an error rather than throwing, so the caller carries on
    /// and no damage is dealt.
    /// </summary>
    public void DamageAllEnemyEntitiesAtLocation(DamageDefinition dmgDef, Vector3 location)
    {
        Debug.LogError("DirectDamageHandler: Trying to deal damage at location. Not allowed for DirectDamageHandler.");
    }

    public void DamageAllEntitiesAtLocation(DamageDefinition dmgDef, Vector3 location)
    {
        Debug.LogError("DirectDamageHandler: Trying to deal damage at location. Not allowed for DirectDamageHandler.");
    }

    /// <summary>
    /// EnemyPlayerSlot is not checked here, so any entity passed in is damaged, whichever slot it
    /// belongs to.
    /// </summary>
    public void DamageEntity(DamageDefinition dmgDef, Entity entity)
    {
        Damage dmg = new Damage()
        {
            DamageDefintion = dmgDef,
            SlotDealingDamage = PlayerDealingDamage
        };

        entity.Controller.ReceiveDamage(dmg);
    }
    #endregion
}
