/*!
\ingroup g_hwrbt
\brief This enum contains all the different types of a card. These types are used to adjust the deck to the match specialities.
*/
public enum CardType
{
    /// <summary>
    /// Unit is 0, so an unset card type reads as a normal unit card.
    /// </summary>
    Unit, ///!< Normal Unit Cards
    SpecialUnit, ///!< Special Cards
    HeroUnit, ///!< Hero cards, that mark a unit as charged hero unit defined in the mini custom file
    Spell, ///!< Cards that casts a spell
    BaseBuilding ///!Towers
}
