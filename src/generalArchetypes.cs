using UnityEngine;

/// <summary>
/// Commander template; the trailing comments show sample values, and the fill-up speed is a float
/// despite its sample being a key name.
/// </summary>
public class generalArchetypes
{
    public generalArchetypes()
    {
    }

    public string uniqueID { get; set; } //general archetype id (commander)

    public string heroUnitInstanceID { get; set; } //generic hero unit doctorwho

    public string specialUnitID { get; set; } //generic hero unit doctorwho

    public string energieMechanicID { get; set; } //energyMechanic_default

    public float heroPercentageFillupSpeed { get; set; } //HeroFillupCoefficient10

    public string hero_desc { get; set; } //heroArchetype_description_1
    public string energieMechanic_desc { get; set; } //energyMechanic_description_doom
}
