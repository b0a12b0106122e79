/*
 * Applies a DamageDefinition to one entity, or to all or only enemy entities at a location.
 */
using UnityEngine;

public interface IDamageHandler
{
	PlayerSlot EnemyPlayerSlot { get; }
	PlayerSlot PlayerDealingDamage { get; }
	void DamageAllEntitiesAtLocation(DamageDefinition dmgDef, Vector3 location);
	void DamageAllEnemyEntitiesAtLocation(DamageDefinition dmgDef, Vector3 location);
	void DamageEntity(DamageDefinition dmgDef, Entity entity);

}
