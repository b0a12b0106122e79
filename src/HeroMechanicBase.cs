/*
 * Shared base for hero charging rules tied to one player and one commander. Setup stores both and
 * gives the player a permanent hero energy generation stat mod taken from the commander data. It
 * then loads the per-stage charge thresholds and hero unit ids. Subclasses call it first, then
 * route a player event into FillupHeroEnergie, which adds nothing while a hero unit is on the
 * field.
 */
using System;
using System.Collections.Generic;

public abstract class HeroMechanicBase : IHeroMechanic
{
    protected Player TargetPlayer;
    
    private string CommanderId { get; set; }
    /// <summary>
    /// Looked up on every access; this throws KeyNotFoundException if the commander id is not in
    /// the dictionary.
    /// </summary>
    private CommanderData CommanderData
    {
        get { return GlobalAppData.instance.commanderDataDictionary[CommanderId]; }
    }

    public List<string> HeroUnitIdsPerStage { get; private set; }
    public string HeroUnitForCurrentStage
    {
        // HeroUnitStage counts from 1, so stage 1 reads index 0.
        get { return HeroUnitIdsPerStage[TargetPlayer.HeroUnitStage - 1]; }
    }
    public List<float> HeroChargeThresholds { get; private set; }
    public List<float> HeroPowerPerStage { get; private set; }
    public List<float> HeroSizesPerStage { get; private set; }

    public virtual void Setup(Player player, string commanderId)
    {
        // CommanderId must be set first, because the stat mod and the commander lookups below both
        // read it.
        CommanderId = commanderId;
        TargetPlayer = player;
        //Player should start with elixir generation
        TargetPlayer.AddStatMod(GetHeroEnergieGenerationSpeed(), TargetPlayer.GetPlayerOriginDef());
        HeroChargeThresholds = CommanderData.GetAllHeroCharges();
        HeroUnitIdsPerStage = CommanderData.GetAllHeroUnitIds();
    }

    protected StatModDefinition GetHeroEnergieGenerationSpeed()
    {
        var statdef = new StatModDefinition
        {
            StatName = "HeroEnergyGenerationSpeed",
            Value = GlobalAppData.instance.commanderDataDictionary[CommanderId].heroPercentageFillupSpeed,
            Type = StatModType.Permanent,
            InfluenceType = StatModInfluenceType.Additional,
            influenceTarget = InfluenceTarget.Player,
            Duration = 0,
        };

        return statdef;
    }

    public void IncreaseHeroEnergie()
    {
        var statdef = StatModData.GetStatModDefForId("smd_13");
        TargetPlayer.AddStatMod(statdef, TargetPlayer.GetPlayerOriginDef());
    }
    
    protected void FillupHeroEnergie(FillUpType fillUpType, float value = 0)
    {
        if (TargetPlayer.HasHeroUnitOnField)
        {
            return;
        }
        
        switch (fillUpType)
        {
            case FillUpType.ByAmount:
                TargetPlayer.FillupHeroEnergyByAmount(value);
                break;
            // For ByGenSpeed the value argument is not used.
            case FillUpType.ByGenSpeed:
                TargetPlayer.FillupHeroEnergy();
                break;
            case FillUpType.ByRelativeAmount:
                TargetPlayer.FillupHeroEnergyRelativeByAmount(value);
                break;
        }
    }

    /// <summary>
    /// Ordinal string match against every stage's hero unit id.
    /// </summary>
    public bool StringEqualsAnyHeroUnitId(string entityId)
    {
        foreach (var id in HeroUnitIdsPerStage)
        {
            if (id == entityId)
            {
                return true;
            }
        }
        
        return false;
    }
}
