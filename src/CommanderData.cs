/*
 * Holds one commander's data record, keyed by uniqueID, and splits its colon-separated string
 * fields into lists through DeserializationHelper.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommanderData : IUniqueId
{
    public CommanderData()
    {
    }

    public string uniqueID { get; set; } //commander

    public string heroUnitInstanceID { get; set; }

    public string specialUnitID { get; set; }

    public string energieMechanicID { get; set; }

    public float heroPercentageFillupSpeed { get; set; }

    public string hero_name { get; set; }
    public string hero_desc { get; set; }
    public string energieMechanic_desc { get; set; }

    public bool bActive { get; set; }

    public string heroEnergyCharges { get; set; } //####.##.##.##

    public string heroUnitIdsPerStage { get; set; } //unit stats stage 1.unit stats stage 1.unit stats stage 1.unit stats stage 1

    /// <summary>
    /// Splits heroEnergyCharges on ':' and parses each part as a float, giving one charge per
    /// entry.
    /// </summary>
    public List<float> GetAllHeroCharges()
    {
        return DeserializationHelper.GetParsedFloatList(heroEnergyCharges, ':');
    }

    /// <summary>
    /// Splits heroUnitIdsPerStage on ':' into unit ids, one per stage in order.
    /// </summary>
    public List<string> GetAllHeroUnitIds()
    {
        return DeserializationHelper.GetStringList(heroUnitIdsPerStage, ':');
    }
}
