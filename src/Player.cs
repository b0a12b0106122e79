/*
 * Holds one side's match state: energy that refills each frame up to a stat-driven cap, hero
 * energy that unlocks hero-unit stages, owned entities, battle points and defeat status. Setup
 * must run first. It builds the StatModSystem that the energy properties read and picks the hero
 * id from the profile, an override, or RandomAI's mission data. It then creates the hero mechanic
 * that AddEntity and HeroUnitStage rely on. UpdatePlayer is then called each frame, and every
 * change is reported through the public Action fields, which start as empty delegates so they can
 * be invoked without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player
{
    private const string LOG_TAG = "Player";

    public PlayerSlot Slot;
    public PlayerType Type;

    public int PlayerLevel;

    public System.Action<float> OnEnergyPointsChanged = delegate (float newValue) { };
    public System.Action<float> OnEnergyFilledUp = delegate (float fillUpVal) { };

    public System.Action<Player> OnOwnUnitDied = delegate (Player player) { };
    public System.Action<float, bool> OnUnitDamaged = delegate (float damageAmount, bool selfDamage) { };

    public System.Action<PlayerSlot> OnPlayerDefeated = delegate (PlayerSlot slot) { };

    public List<Entity> OwnedEntities;

    private StatModSystem StatModSystem;



    public int BattlePointsCount;
    /// <summary>
    /// Starting amount; from here it only changes through SetEnergyPoints, and AdjustEnergyPoints
    /// caps each change at MaxEnergyPoints.
    /// </summary>
    public float CurrentEnergyPoints = 5.0f;
    /// <summary>
    /// Setup overwrites this from the config and then copies it into the base EnergyGenerationSpeed
    /// stat mod, so changing the field afterwards does not change the generation rate.
    /// </summary>
    private float EnergyGenSpeedBase = 0.5f;
    /// <summary>
    /// Read through the StatModSystem, so it is the base value plus any added mods; this and the
    /// other stat properties need Setup to have created the system first.
    /// </summary>
    private float EnergyGenerationSpeed
    {
        get { return StatModSystem.GetStatValue("EnergyGenerationSpeed"); }
    }

    public float MaxEnergyPoints
    {
        get { return StatModSystem.GetStatValue("MaxEnergyPoints"); }
    }

    public float HeroEnergy;
    public float MaxHeroEnergy;
    public string HeroId;
    public IHeroMechanic HeroMechanic;

    public System.Action<float> OnHeroEnergyChanged = delegate (float newValue) { };
    public System.Action<float> OnMaxEnergyChanged = delegate (float newValue) { };

    public float HeroEnergieGenerationSpeed
    {
        get { return StatModSystem.GetStatValue("HeroEnergyGenerationSpeed"); }
    }

    public bool HasHeroUnitOnField = false;
    /// <summary>
    /// True only when at least one charge threshold has been reached and no hero unit added through
    /// AddEntity is still alive.
    /// </summary>
    public bool CanPlayHeroUnit
    {
        get
        {
            return HeroUnitStage > 0 && !HasHeroUnitOnField;
        }
    }

    /// <summary>
    /// Walks the thresholds from the last index down and returns the 1-based index of the highest
    /// one reached, comparing HeroEnergy (0 to 100) as a fraction. With thresholds 0.3, 0.6 and 1.0
    /// and HeroEnergy 65, index 2 fails and index 1 passes (0.65 ≥ 0.6), so the stage is 2; below
    /// 30 it is 0. This assumes the thresholds rise with the index.
    /// </summary>
    public int HeroUnitStage
    {
        get
        {
            for (int i = HeroMechanic.HeroChargeThresholds.Count - 1; i >= 0; i--)
            {
                if (HeroEnergy / 100.0f >= HeroMechanic.HeroChargeThresholds[i])
                {
                    return i + 1;
                }
            }

            return 0;
        }
    }

    public RandomAI AI;

    public bool PlayerDefeated;

    public int DestroyedBaseTowersCnt;

    public System.Action<float, PlayerSlot> OnBaseTowerDestroyed = delegate (float newValue, PlayerSlot slot) { };

    public int OwnedNeutralBuildings;
    public System.Action<Entity> OnNeutralBuildingClaimed = delegate (Entity entity) { };

    public System.Action<OriginDefinition> OnGainedEnergyFromStatMod = delegate (OriginDefinition origin) { };

    public List<DropZoneDefinition> DropZoneDefs;
    public bool InGame;

    public System.Action<int> OnBattlePointsAmountChanged = delegate (int newValue) { };

    public enum Faction
    {
        None,
        Player1,
        Player2,
        Observer
    }

    /// <summary>
    /// Maps an underlying slot value of 0 to 1 and 1 to 0, so it only gives a meaningful result for
    /// the first two slots.
    /// </summary>
    public static PlayerSlot GetEnemySlotForSlot(PlayerSlot mySlot)
    {

        return (PlayerSlot)(1 - (int) mySlot);

    }

    public void Setup(PlayerConfig config, int playerLevel, string overrideHeroId = "")
    {
        this.PlayerLevel = playerLevel;
        this.EnergyGenSpeedBase = config.EnergyGenSpeedBase;
        this.MaxHeroEnergy = config.MaxHeroEnergy;
        this.Slot = config.Slot;
        this.Type = config.Type;
        this.DestroyedBaseTowersCnt = 0;
        this.DropZoneDefs = config.DropZones;
        this.OwnedNeutralBuildings = 0;

        this.InGame = true;

        Level.Instance.OnOvertimeBegan += HandleOvertimeBegan;

        // An existing list is kept, so entities added before Setup are retained.
        if (OwnedEntities == null)
        {
            OwnedEntities = new List<Entity>();
        }

        // Must exist before the two base mods below are added and before any energy property is
        // read.
        this.StatModSystem = new StatModSystem();

        //soft core stats
        StatModDefinition energyGenStat = GetBaseEnergyGenSpeedStatMod();
        // Each call to GetPlayerOriginDef makes a new origin object, so the two base mods get
        // separate origins that both point to this player.
        StatModSystem.AddStatMod(energyGenStat, GetPlayerOriginDef());
        StatModDefinition maxEnergyStat = GetBaseMaxEnergyStatMod(config.MaxEnergyPoints);
        StatModSystem.AddStatMod(maxEnergyStat, GetPlayerOriginDef());

        StatModSystem.OnStatModTicked += HandleStatModTicked;
        StatModSystem.OnStatModValueChanged += HandleStatModValueChanged;

        // For AI players, RandomAI.SetupForPlayer assigns HeroId from the chosen mission data and
        // replaces PlayerLevel with the arena level, so SetupHero below sees that id.
        if (Type == PlayerType.AI)
        {
            AI = new RandomAI();
            AI.SetupForPlayer(this);
        }
        else
        {
            var heroId = GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.playerProfile.currentHand].generalID;
            // The default argument is empty, so the profile's id is used unless a caller passes a
            // non-empty override.
            if(overrideHeroId != string.Empty)
            {
                heroId = overrideHeroId;
            }
            HeroId = heroId;
        }

        // Runs last because both branches above must set HeroId first; an unknown id makes it
        // throw.
        SetupHero();
    }

    private void HandleOvertimeBegan()
    {
        HeroMechanic.IncreaseHeroEnergie();
    }

    /// <summary>
    /// Only the EnergyOverTime stat counts as energy income. The ticked value goes through
    /// AdjustEnergyPoints, so it is capped at MaxEnergyPoints, and the mod's origin is reported
    /// afterwards.
    /// </summary>
    private void HandleStatModTicked(string statName, float statValue, OriginDefinition origin)
    {
        if (statName == "EnergyOverTime")
        {
            AdjustEnergyPoints(statValue);
            OnGainedEnergyFromStatMod(origin);
        }
    }

    private void HandleStatModValueChanged(string statName, float statValue)
    {
        if (statName == "MaxEnergyPoints")
        {
            OnMaxEnergyChanged(statValue);
        }
    }

    void SetupHero()
    {
        SetupHeroMechanic(HeroId);
    }

    public void SetupHeroMechanic(string heroID)
    {
        HeroMechanic = getHeroMechanicForGeneral(heroID);
        HeroMechanic.Setup(this, heroID);
    }

    /// <summary>
    /// Maps each of three known ids to its own mechanic; any other id, including an empty one,
    /// throws.
    /// </summary>
    IHeroMechanic getHeroMechanicForGeneral(string generalID) 
    {
        switch (generalID)
        {
            case "cd_0_001":
                return new HeroMechanicUnitsDamaged();
            case "cd_0_002":
                return new HeroMechanicRessourceCollected();
            case "cd_0_003":
                return new HeroMechanicUnitsDied();
            default:
                throw new Exception("Player: Unknown Hero-Id: " + generalID);
        }
    }

    /// <summary>
    /// Subscribes this player to the entity model's events. Each entity is expected to be added
    /// once, since a second call registers every handler again.
    /// </summary>
    public void AddEntity(Entity entity)
    {
        OwnedEntities.Add(entity);

        // Damage is forwarded to OnUnitDamaged, and destruction removes the entity through
        // RemoveEntity, which raises OnOwnUnitDied.
        entity.Model.OnEntityDamaged += OnUnitDamaged;

        //wire up listener for losing the Player
        entity.Model.OnDestroyed += RemoveEntity;
        // Destruction of this entity type defeats the player through HandleBaseDestroyed.
        if (entity.EntityId == "ud_0_01")
        {
            entity.Model.OnDestroyed += HandleBaseDestroyed;
        }

        if (entity.EntityId == "ud_0_02")
        {
            entity.Model.OnDestroyed += HandleBunkerDestroyed;
        }
        // Claimed neutral buildings are counted, and their damage is not forwarded to
        // OnUnitDamaged because the subscription made above is removed again.
        if (entity.EntityId == "ud_7_01")
        {
            OwnedNeutralBuildings += 1;
            OnNeutralBuildingClaimed(entity);
            entity.Model.OnDestroyed += HandleNeutralBuildingLost;
            entity.Model.OnEntityDamaged -= OnUnitDamaged;
        }

        // For hero units, dropping the unit spends all hero energy, and either kind of destruction
        // clears HasHeroUnitOnField so CanPlayHeroUnit can become true again.
        if (HeroMechanic.StringEqualsAnyHeroUnitId(entity.EntityId))
        {
            entity.Model.OnEntityDropped += () =>
            {
                SetHeroEnergy(0);
            };

            entity.Model.OnInstantDestroy += (Entity heroEntity) =>
            {
                HasHeroUnitOnField = false;
            };

            entity.Model.OnDestroyed += (Entity x) =>
            {
                HasHeroUnitOnField = false;
            };

            HasHeroUnitOnField = true;
        }
    }

    /// <summary>
    /// Unsubscribes itself so the count drops only once per building.
    /// </summary>
    private void HandleNeutralBuildingLost(Entity entity)
    {
        entity.Model.OnDestroyed -= HandleNeutralBuildingLost;
        OwnedNeutralBuildings -= 1;
    }

    public void RemoveEntity(Entity entity)
    {
        OwnedEntities.Remove(entity);
        OnOwnUnitDied(this);
    }

    public void HandleBaseDestroyed(Entity ignoredEntity)
    {
        PlayerDefeated = true;
        OnPlayerDefeated(Slot);
    }

    /// <summary>
    /// Handle the case, when one of the bunkers are destroyed.
    /// The number of destroyed bunkers is tracked.
    /// </summary>
    /// <param name="ignoredEntity">Ignored entity.</param>
    public void HandleBunkerDestroyed(Entity ignoredEntity)
    {
        DestroyedBaseTowersCnt++;
        OnBaseTowerDestroyed((float)DestroyedBaseTowersCnt, Slot);
    }

    /// <summary>
    /// Both battle-point methods raise OnBattlePointsAmountChanged with the resulting total; the
    /// change may be negative and nothing bounds the result.
    /// </summary>
    public void setBattlePoints(int amount)
    {
        BattlePointsCount = amount;
        OnBattlePointsAmountChanged(BattlePointsCount);
    }

    public void changeBattlePointsAmount(int change)
    {
        BattlePointsCount += change;
        OnBattlePointsAmountChanged(BattlePointsCount);
    }

    private StatModDefinition GetBaseMaxEnergyStatMod(int energyPoints)
    {
        StatModDefinition statMod = new StatModDefinition();
        statMod.StatName = "MaxEnergyPoints";
        statMod.Value = energyPoints;
        statMod.Type = StatModType.Permanent;
        statMod.InfluenceType = StatModInfluenceType.Additional;
        statMod.Duration = 0.0f;

        return statMod;
    }

    private StatModDefinition GetBaseEnergyGenSpeedStatMod()
    {
        StatModDefinition statMod = new StatModDefinition();
        statMod.StatName = "EnergyGenerationSpeed";
        statMod.Value = EnergyGenSpeedBase;
        statMod.Type = StatModType.Permanent;
        statMod.InfluenceType = StatModInfluenceType.Additional;
        statMod.Duration = 0.0f;

        return statMod;
    }

    #region Update Logic

    /// <summary>
    /// Order per frame: passive energy first, then the stat mods tick (EnergyOverTime may add more
    /// through HandleStatModTicked), then the AI decides using the updated energy.
    /// </summary>
    public void UpdatePlayer()
    {
        UpdateEnergyPoints();
        StatModSystem.Update();

        if(Type == PlayerType.AI)
        {
            AI.UpdateAI();
        }

    }

    /// <summary>
    /// Gain is rate times frame time; a speed of 0.5 over a 0.02 s frame adds 0.01.
    /// OnEnergyFilledUp receives this raw amount even when the cap leaves energy unchanged.
    /// </summary>
    private void UpdateEnergyPoints()
    {
        float energyChange = Time.deltaTime * EnergyGenerationSpeed;
        OnEnergyFilledUp(energyChange);

        AdjustEnergyPoints(energyChange);
    }

    /// <summary>
    /// Only the upper bound is applied, so negative values such as costs from PayForEntity lower
    /// the total with no floor here.
    /// </summary>
    public void AdjustEnergyPoints(float value)
    {
        float newCommandoPointsAmount = Mathf.Min(MaxEnergyPoints, CurrentEnergyPoints + value);
        SetEnergyPoints(newCommandoPointsAmount);
    }

    private void SetEnergyPoints(float newCommandoPointsAmount)
    {
        this.CurrentEnergyPoints = newCommandoPointsAmount;
        OnEnergyPointsChanged(CurrentEnergyPoints);
    }

    public void PayForEntity(Entity entity)
    {
        AdjustEnergyPoints(-entity.Model.CPCost);
    }

    public void AddStatMod(StatModDefinition statModDef, OriginDefinition origin)
    {
        StatModSystem.AddStatMod(statModDef, origin);
    }

    public void RemoveStatMod(StatModDefinition statModDef)
    {
        StatModSystem.RemoveStatMod(statModDef);
    }

    /// <summary>
    /// All three fill-up methods clamp to 0–100. They add either one step of the generation stat,
    /// that stat scaled by amount (speed 4 with amount 2.5 adds 10), or a raw amount. From 95 with
    /// a step of 10 the result is 100, which meets the 100 check in RandomAI.UpdateAI.
    /// </summary>
    public void FillupHeroEnergy()
    {
        float newHeroEnergyValue = HeroEnergy + HeroEnergieGenerationSpeed;
        newHeroEnergyValue = Mathf.Clamp(newHeroEnergyValue, 0.0f, 100.0f);
        SetHeroEnergy(newHeroEnergyValue);
    }

    public void FillupHeroEnergyRelativeByAmount(float amount)
    {
        float newHeroEnergyValue = HeroEnergy + (HeroEnergieGenerationSpeed * amount);
        newHeroEnergyValue = Mathf.Clamp(newHeroEnergyValue, 0.0f, 100.0f);
        SetHeroEnergy(newHeroEnergyValue);
    }

    public void FillupHeroEnergyByAmount(float amount)
    {
        float newHeroEnergyValue = HeroEnergy + amount;
        newHeroEnergyValue = Mathf.Clamp(newHeroEnergyValue, 0.0f, 100.0f);
        SetHeroEnergy(newHeroEnergyValue);
    }

    /// <summary>
    /// Does not clamp; AddEntity also uses it to reset energy to 0 when a hero unit is dropped.
    /// </summary>
    public void SetHeroEnergy(float amount)
    {
        HeroEnergy = amount;
        OnHeroEnergyChanged(amount);
    }

    /// <summary>
    /// Returns a new object on every call, tagged as a player origin for this instance.
    /// </summary>
    public OriginDefinition GetPlayerOriginDef()
    {
        var originDef = new OriginDefinition();
        originDef.Type = OriginType.Player;
        originDef.OriginPlayer = this;

        return originDef;
    }

    #endregion
}
