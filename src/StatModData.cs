/*
 * Holds one stat modifier record as read from data, and turns a stored record, looked up by id,
 * into a StatModDefinition with its string fields parsed into enums.
 */
using UnityEngine;
using System;

public class StatModData : IUniqueId
{
    public StatModData()
    {
    }

    public string uniqueID { get; set; }

    public string name { get; set; }

    public string statName { get; set; }

    public string valueType { get; set; }

    public float value { get; set; }

    public float duration { get; set; }

    public string type { get; set; }

    public string influenceType { get; set; }

    public float tickInterval { get; set; }

    public string influenceTarget { get; set; }

    /// <summary>
    /// Reads the record for id from GlobalAppData.instance.statModsDictionary, copies value,
    /// duration and tickInterval, and parses type, influenceType and influenceTarget into enums
    /// through EnumHelper; name and valueType are not copied.
    /// </summary>
    public static StatModDefinition GetStatModDefForId(string id)
    {
        StatModData sd = GlobalAppData.instance.statModsDictionary[id];

            StatModDefinition newDef = new StatModDefinition
            {
                StatName = sd.statName,
                Value = sd.value,
                Duration = sd.duration,
                TickInterval = sd.tickInterval,
                Type = Warzone.Helper.EnumHelper.ParseValue<StatModType>(sd.type),
                InfluenceType = Warzone.Helper.EnumHelper.ParseValue<StatModInfluenceType>(sd.influenceType),
                influenceTarget = Warzone.Helper.EnumHelper.ParseValue < InfluenceTarget >(sd.influenceTarget)
            };

        
        return newDef;
    }
}
