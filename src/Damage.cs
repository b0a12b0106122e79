/// <summary>
/// Pairs the slot that dealt damage with its definition. DamageDefinition is a value type, so each
/// assignment copies it.
/// </summary>
public class Damage {

    public PlayerSlot SlotDealingDamage;
    public DamageDefinition DamageDefintion;
}

public struct DamageDefinition
{
	public int DamageValue;
	public float PlayerBaseDamage;
	public float AreaDamageRadius;
    public bool IsSpellDamage;
    public StatModDefinition StatMod;

	public static DamageDefinition CreateSimpleDefFromValue(int value)
	{
		// Only DamageValue is set, and every other field keeps its default zero or false.
		DamageDefinition def = new DamageDefinition();
		def.DamageValue = value;
		return def;
	}
}
