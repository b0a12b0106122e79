/*
 * Describes one stat mod as a value type. Equals compares all seven fields with exact float
 * equality, so two definitions match only when every value is identical; MatchesStatModDefinition
 * relies on this to find mods to remove.
 */
using System;
using UnityEngine;
public struct StatModDefinition {
  public string StatName;
  public float Value;
  public float Duration;
  public float TickInterval;
  public StatModType Type;
  public StatModInfluenceType InfluenceType;
  public InfluenceTarget influenceTarget;

	public bool Equals(StatModDefinition otherStatMod) {
    return StatName == otherStatMod.StatName && Value == otherStatMod.Value && Duration == otherStatMod.Duration
      && TickInterval == otherStatMod.TickInterval && Type == otherStatMod.Type && InfluenceType == otherStatMod.InfluenceType
      && influenceTarget == otherStatMod.influenceTarget;
  }
}
