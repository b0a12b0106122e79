/*
 * Builds an EntityConfig for a unit id and level from the unit, weapon, damage and stat-mod tables
 * in GlobalAppData. GetConfigFromUnitData copies the plain unit fields. It then turns the
 * colon-separated attacks string into AttackConfigs through GetAttackConfigForId, which builds
 * each DamageDefinition through GetDamageDefitionForId. It also turns statModEffects into
 * StatModDefinitions. The card type decides whether WeaponConfigs or SpellConfig is filled, and
 * the other stays null.
 */
using System;
using UnityEngine;
using Warzone.Helper;
using System.Collections.Generic;
using TrueSync;
using Warzone.System;

public class EntityConfig
{
    /// <summary>
    /// Defaults to 1 until GetConfigFromUnitData overwrites it with the unit's count.
    /// </summary>
    public int Count = 1;
    public string UniqueID;
    public int Level;
    public int CPCost;
    public int MaxHealth;
    public int AggroRange;
    public FP DeployTime;
    public FP MoveSpeed;
    public FP LifeTime;
    public float Weight;

    public string prefabId;

	public UnitType UnitType;
    public CardType CardType;
    /// <summary>
    /// For unit-like cards this is copied from the primary weapon's target types; spells and units
    /// without attacks leave it at its default.
    /// </summary>
    public UnitType AggroTypes;

    /// <summary>
    /// Keyed by Primary or Secondary; null when the unit has no attacks or is a spell.
    /// </summary>
    public Dictionary<WeaponType, AttackConfig> WeaponConfigs = null;
    public List<StatModDefinition> StatModEffects = null;

    public AttackConfig SpellConfig = null;

    public string SpawnUnitId;
    public int SpawnLevel;

    public string AIInfo;

    public float MoveMinDistance;

    public static EntityConfig GetConfigForUnitId(string unitId, ProfileData playerProfile)
    {
        unitData unit = GlobalAppData.instance.unitsDictionary[unitId];
        return GetConfigFromUnitData(unit, playerProfile.cardCollection[unitId].level);
    }

    public static EntityConfig GetConfigForUnitId(string unitId, int unitLevel)
    {
        unitData unit = GlobalAppData.instance.unitsDictionary[unitId];
        return GetConfigFromUnitData(unit, unitLevel);
    }

    /// <summary>
    /// Each call creates a new EntityConfig, and level feeds health, spawn level and every damage
    /// value.
    /// </summary>
    public static EntityConfig GetConfigFromUnitData(unitData data, int level)
    {
        EntityConfig entityConfig = new EntityConfig();

        entityConfig.UniqueID = data.uniqueID;
        entityConfig.Level = level;

        entityConfig.UnitType = EnumHelper.ParseValue<UnitType>(data.type);

        entityConfig.Count = data.count;

        entityConfig.DeployTime = (FP)data.deployTime;
        entityConfig.CPCost = data.cost;
        entityConfig.MoveSpeed = (FP)data.moveSpeed;

		entityConfig.MaxHealth = data.TotalMaxHealth(level);
        entityConfig.LifeTime = (FP)data.lifetime;
        entityConfig.AggroRange = data.aggroRange;
        entityConfig.Weight = data.weight;

        entityConfig.CardType = EnumHelper.ParseValue<CardType>(data.cardType);

        entityConfig.SpawnUnitId = data.spawnUnitId;
        entityConfig.prefabId = data.prefabId;
        
        entityConfig.SpawnLevel = data.TotalSpawnLevel(level);

        entityConfig.AIInfo = data.AIInfo;
        entityConfig.MoveMinDistance = data.stopAtRange;

		// A missing or empty attacks string leaves both weapon fields null, whatever the card
		// type.
		if (data.attacks == null || data.attacks == string.Empty)
        {
            entityConfig.WeaponConfigs = null;
            entityConfig.SpellConfig = null;
        }
		else if (entityConfig.CardType == CardType.Unit || entityConfig.CardType == CardType.HeroUnit || entityConfig.CardType == CardType.BaseBuilding || entityConfig.CardType == CardType.SpecialUnit)
        {
            entityConfig.WeaponConfigs = new Dictionary<WeaponType, AttackConfig>();
            // For attacks "a:b", a becomes the Primary weapon and b the Secondary; any id after
            // the second also maps to Secondary, and Dictionary.Add throws on the repeated key.
            string[] weaponIds = data.attacks.Split(':');
            for (int i = 0; i < weaponIds.Length; i++)
            {
                string weaponId = weaponIds[i];
                AttackConfig attack = GetAttackConfigForId(weaponId, i, false, level);

                entityConfig.WeaponConfigs.Add(attack.WeaponType, attack);
            }
			// A Primary entry always exists here, because index 0 of the split always maps to
			// Primary.
			entityConfig.AggroTypes = entityConfig.WeaponConfigs[WeaponType.Primary].AttackTargetTypes;

		}
		else if (entityConfig.CardType == CardType.Spell)
		{
			// A spell uses the whole attacks string as one weapon id, and its damage is flagged as
			// spell damage.
			string weaponId = data.attacks;
            entityConfig.SpellConfig = GetAttackConfigForId(weaponId, 0, true, level);
        }

        // Get stat mod effect for unit:
        if (data.statModEffects == null || data.statModEffects == string.Empty)
        {
            entityConfig.StatModEffects = null;
        }
        else
        {
            entityConfig.StatModEffects = new List<StatModDefinition>();

            // Each colon-separated id becomes one definition, in string order, and duplicates are
            // kept.
            string[] statModStrings = data.statModEffects.Split(':');

            foreach (string statModId in statModStrings)
            {
                StatModDefinition statModDefinition = StatModData.GetStatModDefForId(statModId);
                entityConfig.StatModEffects.Add(statModDefinition);
            }
        }

        return entityConfig;
    }

    /// <summary>
    /// Only index 0 yields Primary; every later index yields Secondary.
    /// </summary>
    private static AttackConfig GetAttackConfigForId(string attackId, int attackIndex, bool isSpell, int level)
    {
        attackData weaponData = GlobalAppData.instance.weaponsDictionary[attackId];

        AttackConfig attackConfig = new AttackConfig()
        {
            WeaponType = (attackIndex > 0) ? WeaponType.Secondary : WeaponType.Primary,
            AttackType = GetAttackTypeFromString(weaponData.attackTypes),
            AttackRange = (FP)weaponData.range,
            MinAttackRange = (int)(weaponData.minRange),
            AttackSpeed = (FP)weaponData.attackSpeed,
            TurretRotationSpeed = (FP)weaponData.rotationSpeed,
            DamageDefinition = GetDamageDefitionForId(weaponData.damageDataID, isSpell, level),
            AttackTargetTypes = UnitType.Building,
            BurstFrequenz = weaponData.burstFrequenz
        };

        // Targets start as Building and gain Air and Ground from the weapon flags, so a weapon
        // with neither flag still targets buildings.
        if(weaponData.bAttackAir)
        {
            attackConfig.AttackTargetTypes |= UnitType.Air;
        }

        if (weaponData.bAttackGround)
        {
            attackConfig.AttackTargetTypes |= UnitType.Ground;
        }

        return attackConfig;
    }

    private static AttackType GetAttackTypeFromString(string attackTypeRaw)
    {
        AttackType result = AttackType.None;
        // Each colon-separated name is parsed and ORed in, so "A:B" yields A | B and a single name
        // yields just that flag.
        string[] attackTypes = attackTypeRaw.Split(':');

        foreach (string type in attackTypes)
        {
            AttackType parsedType = EnumHelper.ParseValue<AttackType>(type);

            result |= parsedType;
        }

        return result;
    }

    /// <summary>
    /// Damage and base damage scale with level; the stat mod is looked up both as a definition and
    /// as raw data so its value type can be read.
    /// </summary>
    private static DamageDefinition GetDamageDefitionForId(string damageDataID, bool isSpellDmg, int level)
    {
        damageData damageData = GlobalAppData.instance.projectilesDictionary[damageDataID];
        DamageDefinition result;

        result = new DamageDefinition()
        {
            DamageValue = damageData.TotalDamage(level),
			PlayerBaseDamage = damageData.TotalTowerDamage(level),
			AreaDamageRadius = damageData.areaDamageRadius,
            IsSpellDamage = isSpellDmg,
            StatMod = default(StatModDefinition)
        };

        if (damageData.statMod != null && damageData.statMod != string.Empty)
        {
            result.StatMod = StatModData.GetStatModDefForId(damageData.statMod);

            // if stat mod has 'RelativeToDamage' as value type, calculate value now:
            StatModData statMod = GlobalAppData.instance.statModsDictionary[damageData.statMod];
            if (statMod.valueType == "RelativeToDamage")
            {
                // Turns a relative value into an absolute one: a value of 0.5 with 200 damage
                // becomes 100.
                result.StatMod.Value *= result.DamageValue;
            }
        }

        return result;
    }
}
