/*
 * Plain settings for one weapon, which AttackHandler reads after Setup for range, cooldown, turret
 * speed, valid targets, damage and burst timing.
 */
using UnityEngine;
using TrueSync;

public class AttackConfig
{
	public WeaponType WeaponType;
	public float MinAttackRange;
	public FP AttackRange;
	public FP AttackSpeed;
	public FP TurretRotationSpeed;
	public UnitType AttackTargetTypes;
	public DamageDefinition DamageDefinition;
	public float BurstFrequenz;
	public AttackType AttackType;

	public AttackConfig()
	{

	}
}
