using UnityEngine;
using UnityEngine.UI;

public class WeaponDisplayElement : MonoBehaviour {

    [SerializeField]
    private Text weaponNameTF;
    [SerializeField]
    private WeaponTargetDisplayHandler targetDisplayIcon;
    [SerializeField]
    private StatDisplayElement rangeStat;
    [SerializeField]
    private StatDisplayElement fireRateStat;
    [SerializeField]
    private StatDisplayElement damageStat;
    [SerializeField]
    private StatDisplayElement towerDamageStat;
    [SerializeField]
    private StatDisplayElement areaDamageRadiusStat;

    /// <summary>
    /// fireRateStat receives the weapon's attack speed. Each stat hides itself when its value is zero or
    /// less, so a radius of 0 hides the area row.
    /// </summary>
    public void Initialise(damageData projectile, attackData weapon)
    {
        weaponNameTF.text = weapon.name;
        targetDisplayIcon.UpdateWeaponTargetIcon(weapon.bAttackGround, weapon.bAttackAir);
        rangeStat.Initialise(weapon.range);
        fireRateStat.Initialise(weapon.attackSpeed);
        damageStat.Initialise(projectile.TotalDamageForLocalPlayer);
        towerDamageStat.Initialise(projectile.TotalTowerDamageForLocalPlayer);
        areaDamageRadiusStat.Initialise(projectile.areaDamageRadius);
    }
}
