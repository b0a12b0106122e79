/*
 * Shared base for stat mods. Setup stores the definition and origin, and the stat name, type and
 * value are read from that definition. Subclasses raise OnTick and OnExpired from UpdateStatMod so
 * the owning StatModSystem can react.
 */
using UnityEngine;
using System;

public abstract class StatModBase : IStatMod {
  public StatModDefinition Definition { get; private set; }

  public string StatName { get { return Definition.StatName; } }
  public StatModType Type { get { return Definition.Type; } }
  public float Value { get { return Definition.Value; } }

  public OriginDefinition Origin { get; private set; }

  /// <summary>
  /// The no-op default lets FireOnExpired run even when nothing has subscribed.
  /// </summary>
  public event Action<IStatMod> OnExpired = (thisStatMod => {
    // noop
  });
  public event Action<IStatMod> OnTick;

  public virtual void Setup(StatModDefinition definition, OriginDefinition origin) {
    Definition = definition;
    Origin = origin;
  }

  public bool MatchesStatModDefinition(StatModDefinition definition) {
    return definition.Equals(Definition);
  }

  protected void FireOnTick() {
    OnTick(this);
  }

  protected void FireOnExpired() {
    OnExpired(this);
  }

  public abstract void UpdateStatMod();

}
