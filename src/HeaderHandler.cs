/*
 * Forwards header updates to an XP display and two currency StatHandlers, taking balances from the
 * global player profile.
 */
using UnityEngine;

public class HeaderHandler : MonoBehaviour {

	[SerializeField]
	private XPDisplayHandler xpDisplay;
    [SerializeField]
    private StatHandler scDisplay;
    [SerializeField]
    private StatHandler hcDisplay;
    public void Initialise(){
		xpDisplay.UpdateXPDisplay (-1f);
        // Initialise passes the current soft and hard currency balances as both arguments of
        // AddAmount, whereas AddSC and AddHC pass the balance and the given amount.
        scDisplay.AddAmount(GlobalAppData.instance.playerProfile.softCurrency, GlobalAppData.instance.playerProfile.softCurrency);
        hcDisplay.AddAmount(GlobalAppData.instance.playerProfile.hardCurrency, GlobalAppData.instance.playerProfile.hardCurrency);
    }

	public void AddXP( int amount){
		xpDisplay.AddXP (amount);
	}
    public void AddSC(int amount)
    {
        scDisplay.AddAmount(GlobalAppData.instance.playerProfile.softCurrency, amount);
    }
    public void AddHC(int amount)
    {
        hcDisplay.AddAmount(GlobalAppData.instance.playerProfile.hardCurrency, amount);
    }
}
