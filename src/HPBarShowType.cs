/// <summary>
/// When an HP bar is shown: always, or only on damage.
/// </summary>
public enum HPBarShowType
{
	Always,
	OnDamage

}
