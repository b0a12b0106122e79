/*!
\ingroup g_havemeachance
\brief Short notation for 1vs1.
*/
public enum GameMode
{
	/// <summary>
	/// This is the only member, so every GameMode field is OneVsOne, including unset ones.
	/// </summary>
	OneVsOne
}
