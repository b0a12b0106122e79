/*
 * Holds one card instance's stats as a flat data row, tied to its archetype by archetypeID and
 * covering cost, combat, movement, lifetime and card-type fields.
 */
using UnityEngine;

public class cardInstances
{
	public cardInstances()
	{
	}

	public string archetypeID { get; set; } //card archetype id

	public string newName { get; set; } //test cavalry

	public int level { get; set; } //1

	public int count { get; set; } //1

	public float cost { get; set; } //1.5

	public float range { get; set; } //3

	public float moveSpeed { get; set; } //8

	public float maxHealth { get; set; } //400

	public float attackSpeed { get; set; } //2

	public float damage { get; set; } //80

	public float areaDamageRadius { get; set; } //1

	public float lifetime { get; set; } //1.3

	public bool cannotAttackGroundUnits { get; set; } //TRUE, TRUE

	public bool cannotAttackAirUnits { get; set; } //FALSE, TRUE, FALSE

	public bool bStun { get; set; } //TRUE, FALSE

	public string UnitType { get; set; } //infantry

	public string CardType { get; set; } //ordercard

	public float prodTime { get; set; } //1

	public float duration { get; set; } //1

	public float TowerDamage { get; set; } //80

	/// <summary>
	/// Returns a newly constructed EntityConfig on each call, so no two callers share an instance.
	/// </summary>
	public EntityConfig GetConfigFromData()
	{
		return new EntityConfig();
	}
}
