/// <summary>
/// Attack icon categories by target: building, ground, air, or air and ground.
/// </summary>
public enum AttackIconType
{
	Building,
	Ground,
	Air,
	AirAndGround

}
