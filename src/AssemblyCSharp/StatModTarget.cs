namespace AssemblyCSharp {
    /// <summary>
    /// What an aura's stat mod is applied to on an entity: its attack handlers or its model.
    /// </summary>
    public enum StatModTarget {
        AttackHandlers,
        Model
    }
}
