/*!
\ingroup g_havemeachance
\brief Enum for the game state
*/
public enum GameState
{
	None,				///!< Not initialized state
	WaitingForPlayers,	///!< Game is waiting until  players had connected
	Reconnect,			///!< Shows "Reconnecting UI and blocks everything except cancel
	Running,			///!< Game is running normal playable
	/// <summary>
	/// Overtime sits between Running and Over, so an ordered comparison such as state &gt;= Running
	/// would include it.
	/// </summary>
	Overtime,
	Over				///!< Game is over
}
