using UnityEngine;

/// <summary>
/// Attack settings of a unit; damage is resolved through damageDataID.
/// </summary>
public class attackData : IUniqueId
{
    public attackData()
    {
    }

    public string uniqueID { get; set; } //attackData

    public string name { get; set; }

    public string unitName { get; set; }

    public string attackTypes { get; set; } //both, ground

    public float range { get; set; } //1

    public float minRange { get; set; } //1

    public float attackSpeed { get; set; } //2

    public float rotationSpeed { get; set; } //3

    public bool bAttackGround { get; set; } //TRUE, TRUE, FALSE

    public bool bAttackAir { get; set; }   //TRUE, TRUE, FALSE

    public string damageDataID { get; set; } //damage data, damage data, damage data

    /// <summary>
    /// Spelled as it stands; data loading likely matches by property name.
    /// </summary>
    public float burstFrequenz { get; set; } //burst frequenz
}
