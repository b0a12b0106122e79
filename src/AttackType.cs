using System;

/*!
\ingroup g_hwrbt
\brief This enum holds the different types of attacks that an entity can have.
*/
[FlagsAttribute]
public enum AttackType
{
	/// <summary>
	/// None is 0, so HasFlag(None) is always true; test for None with equality instead.
	/// </summary>
	None       = 0x00000000,	///!< This enum marks that an entity can't attack
	Ranged     = 0x00000001,	///!< If this is set an entity can attack in the ranged way
	Suicidal   = 0x00000002,	///!< If this is set, the entity can attack suicidal, which means it attacks by ignoring its own destruction
	Melee      = 0x00000004,	///!< Attack type meele
	Continuous = 0x00000008,	///!< With this value the attack type can deal continuous damage
	Increasing = 0x00000010,	///!< This attack system that deals more damage on attack if the attack is hold
	/// <summary>
	/// A new member needs the next unused power of two, 0x40, so combinations stay distinct, e.g.
	/// Ranged | Continuous = 0x09.
	/// </summary>
	LifeLeach  = 0x00000020,    ///!< This allows the unit to drain life from enemy units
}
