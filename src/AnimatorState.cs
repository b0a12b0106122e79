/*!
\ingroup g_havemeachance
\brief Enum for the animator state
*/
public enum AnimatorState
{
	/// <summary>
	/// None is 0 and so the value of a fresh field, marking that no animation has been chosen yet.
	/// </summary>
	None,		///!< Uninitialized played animation
	Idle,		///!< Play hold idle fight animation
	Moving,		///!< Play run animation
	Shooting,	///!< Play attack animation
	Dead,		///!< Play death animation
}
