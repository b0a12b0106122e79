/*
 * Shows the clan screen's locked overlay while the player level is below 3 and hides it from level
 * 3 up; activating the screen does nothing.
 */
using UnityEngine;

public class ClanScreenHandler : ScreenHandlerBase
{
    [SerializeField]
    GameObject lockedDisplay;
    
   public override void Initialise()
    {
        base.Initialise();
        
        playerLevelConfig plConfig = GlobalAppData.instance.GetPlayerLevelInfo();
        if (plConfig.playerLevel < 3)
        {
            lockedDisplay.SetActive(true);
        }
        else
        {
            lockedDisplay.SetActive(false);
        }
    }

    public override void OnScreenActivate()
    {
        
    }
}
