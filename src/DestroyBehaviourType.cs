using UnityEngine;


/*!
\ingroup g_hwrbt
\brief This enum holds the different types that a unit can have when he is destroyed.
*/
public enum DestroyBehaviourType
{
	/// <summary>
	/// DestroyUnit is 0, the default for unset fields, so plain destruction applies unless another
	/// type is chosen.
	/// </summary>
	DestroyUnit,	///!< When the unit is destroyed, he gets destroyed
	SwitchSide,		///!< When the unit is destroyed (depends on the empty field values), he switches to another player, keeps hull and energy and spawns at his current spot
	DamageOnDeath	///!< When the unit is destroyed, it damages all entities at their spot.
}
