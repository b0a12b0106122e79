using UnityEngine;

/*!
\ingroup g_havemeachance
\brief Enum which indicates the different action states of an entity.
*/
public enum EntityActionState
{
	/// <summary>
	/// Members take ints from their order, with Idle as 0. Inserting one shifts all later states,
	/// e.g. Attacking from 6 to 7.
	/// </summary>
	Idle, 		///!< Entity does nothing
	StartMoving,///!< Entity starts moving, starts the move animation
	Moving,		///!< Entity actually moves, continues move animation
	StopMoving,	///!< Entity stops moving, stops move animation
	Deploying,	///!< Entity is deploying
	Casting,
	Attacking,	///!< Entity attacks (continuous or suicidal)
	HeldByPlayer,	///!< Entity is being held by a player
	Hide,		///!< Entity is hidden in one (or more) fog regions
	Unhide,		///!< Entity is visible again

}
