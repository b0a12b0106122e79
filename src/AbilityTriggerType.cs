/// <summary>
/// Conditions that can trigger an ability: fly swooping, cooldown, or grappling.
/// </summary>
public enum AbilityTriggerType
{
	FlySwooping,
	CoolDown,
	Grappling
}
