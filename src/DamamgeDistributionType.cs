/*!
\ingroup g_hwrbt
\brief This enum describes on which entity's projectiles the damage should be distributed. Only for units using an attack with more than one projectile under other entities's attack.
*/
public enum DamamgeDistributionType
{
	/// <summary>
	/// AllProjectiles is 0, so it is the default when a field is left unset. OnlyFirst limits the
	/// effect to one projectile.
	/// </summary>
	AllProjectiles,	///!< Apply the damage distribution to the Attacker's all projectiles in flight
	OnlyFirst		///!< Apply the damage distribution only to the Attackers first projectile
}
