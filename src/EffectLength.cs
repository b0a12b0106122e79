/*!
\ingroup g_hwrbt
\brief This enum describes how long the effect should exist. Only for special effects, owned by units.
*/
public enum EffectLength
{
	/// <summary>
	/// SingleShot is 0, so an unset field means an effect that lasts one attack.
	/// </summary>
	SingleShot,	///!< The effect is visible for only one attack and destrroyed after execution.
	LifeTimeLength ///!< The effect is visible until the exist of the attacking unit.
}
