using System;

/// <summary>
/// A stat modifier held by StatModSystem: it names the stat it changes and by how much, reports
/// ticks and its expiry, and is updated once per frame.
/// </summary>
public interface IStatMod
{
    string StatName { get; }
    StatModType Type { get; }
    float Value { get; }
    OriginDefinition Origin { get; }
    StatModDefinition Definition { get; }

    event Action<IStatMod> OnExpired;
    event Action<IStatMod> OnTick;

    void Setup(StatModDefinition definition, OriginDefinition origin);
    bool MatchesStatModDefinition(StatModDefinition definition);
    void UpdateStatMod();
}
