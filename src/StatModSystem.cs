/*
 * Keeps active stat mods grouped by stat name and computes each stat's value from them. AddStatMod
 * creates a mod for the definition's type, subscribes to its tick and expiry, files it under its
 * stat name and reports the new value. Expiry or an explicit remove takes the mod out again and
 * reports the value once more. Mods advance their timers only when Update runs.
 */
using System;
using System.Collections.Generic;

public class StatModSystem {

  public event Action<string, float, OriginDefinition> OnStatModTicked = ((statName, statValue, origin) => {
    // noop
  });
  public event Action<string> OnStatModExpired = (statName => {
    // noop
  });
  public event Action<string, float> OnStatModValueChanged = ((statName, statValue) => {
    // noop
  });

  /// <summary>
  /// Within each stat's list, additive mods sit at the front and multiplicative ones at the back,
  /// which fixes the order GetStatValue applies them in.
  /// </summary>
  private Dictionary<string, List<IStatMod>> StatModCollection;

  public StatModSystem() {
    StatModCollection = new Dictionary<string, List<IStatMod>>();
  }

  public void Update() {
    // Mods are copied to a separate list first because an update can expire a mod, and the expiry
    // handler removes it from these lists while they would otherwise be enumerated.
    List<IStatMod> allStatMods = new List<IStatMod>();
    foreach (string statName in StatModCollection.Keys) {
      foreach (IStatMod statMod in StatModCollection[statName]) {
        allStatMods.Add(statMod);
      }
    }
    allStatMods.ForEach(x => {
      x.UpdateStatMod();
    });
  }


  private void FireOnTick(IStatMod statModTicking) {
    OnStatModTicked(statModTicking.StatName, statModTicking.Value, statModTicking.Origin);
  }

  private void FireOnExpired(IStatMod statModExpiring) {
    OnStatModExpired(statModExpiring.StatName);
  }

  public void AddStatMod(StatModDefinition definition, OriginDefinition origin) {
    IStatMod newStatMod = CreateStatModByType(definition.Type);

    // StatModType.None yields no mod, so such definitions are ignored.
    if (newStatMod == null) {
      return;
    }

    newStatMod.Setup(definition, origin);
    newStatMod.OnExpired += RemoveStatMod;
    newStatMod.OnTick += FireOnTick;

    if (!StatModCollection.ContainsKey(newStatMod.StatName)) {
      StatModCollection.Add(newStatMod.StatName, new List<IStatMod>());
    }

    // Inserting additive mods at index 0 and appending multiplicative ones puts every addition
    // before every multiplication when the value is computed.
    switch (definition.InfluenceType) {
      case StatModInfluenceType.Multiplicative: {
        StatModCollection[newStatMod.StatName].Add(newStatMod);
        break;
      }
      case StatModInfluenceType.Additional: {
        StatModCollection[newStatMod.StatName].Insert(0, newStatMod);
        break;
      }
      default: {
        throw new Exception("Unhandled StatModInfluenceType: " + definition.InfluenceType);
      }
    }

    OnStatModValueChanged(newStatMod.StatName, GetStatValue(newStatMod.StatName));
  }

  /// <summary>
  /// Removes the mod at the front of that stat's list, which is the newest additive mod if there is
  /// one, and then adds the new one. If the stat has no mods, it only adds.
  /// </summary>
  public void OverrideStatMod(StatModDefinition statMod, OriginDefinition origin) {
    RemoveStatMod(statMod.StatName);
    AddStatMod(statMod, origin);
  }

  private IStatMod CreateStatModByType(StatModType type) {
    switch (type) {
      case StatModType.Permanent: {
        return new PermanentStatMod();
      }
      case StatModType.Timed: {
        return new TimedStatMod();
      }
      case StatModType.Ticking: {
        return new TickingStatMod();
      }
      case StatModType.None: {
        return null;
      }
      default: {
        throw new Exception("Unhandled StatModType: " + type);
      }
    }
  }

  public void RemoveStatMod(IStatMod statModToRemove) {
    // Unsubscribes from expiry before removing. The stat name key stays in the dictionary even
    // when its list becomes empty, so HasStat keeps returning true.
    statModToRemove.OnExpired -= RemoveStatMod;
    StatModCollection[statModToRemove.StatName].Remove(statModToRemove);
    FireOnExpired(statModToRemove);

    OnStatModValueChanged(statModToRemove.StatName, GetStatValue(statModToRemove.StatName));
  }

  public void RemoveStatMod(StatModDefinition statModDef) {
    IStatMod modToRemove = null;
    // The stat name must already be a key, or the dictionary lookup throws. If several mods match,
    // the last one in the list is removed.
    foreach (IStatMod x in StatModCollection[statModDef.StatName]) {
      if (x.MatchesStatModDefinition(statModDef)) {
        modToRemove = x;
      }
    }
    if (modToRemove != null) {
      RemoveStatMod(modToRemove);
    }
  }

  private void RemoveStatMod(string statName) {
    IStatMod modToRemove = null;
    if (StatModCollection.ContainsKey(statName) && StatModCollection[statName].Count > 0) {
      modToRemove = StatModCollection[statName][0];
    }
    if (modToRemove != null) {
      RemoveStatMod(modToRemove);
    }
  }

  public bool HasStat(string statName) {
    return StatModCollection.ContainsKey(statName);
  }

  /// <summary>
  /// Starts at 0, adds every additive mod, then multiplies by each multiplicative one. For example,
  /// +5, +3 and ×2 give (0+5+3)×2 = 16. A stat with only multiplicative mods, or with no mods,
  /// yields 0.
  /// </summary>
  public float GetStatValue(string stat) {
    float statValue = 0f;
    if (StatModCollection.ContainsKey(stat)) {
      foreach (IStatMod statMod in StatModCollection[stat]) {
        switch (statMod.Definition.InfluenceType) {
          case StatModInfluenceType.Multiplicative: {
            statValue *= statMod.Value;
            break;
          }
          case StatModInfluenceType.Additional: {
            statValue += statMod.Value;
            break;
          }
          default: {
            throw new Exception("Unhandled StatModInfluenceType: " + statMod.Definition.InfluenceType);
          }
        }
      }
    }
    return statValue;
  }
}
