/// <summary>
/// Attack activation mode: always active, or activated on damage taken.
/// </summary>
public enum AttackActivationType
{
	Always,
	OnDamageTaken

}
