using System;

/*!
\ingroup g_havemeachance
\brief Datastructure that holds infos about free card unlock time and if one is ready or not.
*/
public struct FreeChestData
{
	/// <summary>
	/// DateTime defaults to DateTime.MinValue, so a fresh struct holds an unlock time already in
	/// the past.
	/// </summary>
	public DateTime unlockTime; ///!< Time the next card unlocks
	public bool bChestReady; ///!< card is ready for unlock?
	public int chestsCollectedToday;
	public int towersDestroyed;
	public bool bCanClaimBattleChest;
}
