using UnityEngine;
using UnityEngine.UI;

public class WeaponTargetDisplayHandler : MonoBehaviour {

    [SerializeField]
    private Image[] targetIcons;

    public void UpdateWeaponTargetIcon(bool bAttackGround, bool bAttackAir)
    {
        // determin which image to display
        // -1 = invalid
        // 0 = ground
        // 1 = air
        // 2 = both
        int index = -1;

        if(bAttackGround && !bAttackAir)
            index = 0;
        else if(!bAttackGround && bAttackAir)
            index = 1;
        else if(bAttackGround && bAttackAir)
            index = 2;

        // disable all icons apart from the desired index
        for(int i = 0; i < targetIcons.Length; i++)
        {
            // With neither flag set the index stays -1 and every icon is hidden. Icons past index
            // 2 are always hidden.
            targetIcons[i].gameObject.SetActive(index == i);
        }
    }
	
}
