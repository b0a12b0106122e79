/*
 * Shows the player's level and XP progress, and animates XP gains over about a second.
 * UpdateXPDisplay with no argument reads the profile's XP and stores it as xpAmount. AddXP counts
 * up from xpAmount, so that call must come first.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPDisplayHandler : MonoBehaviour
{
	private const float interval = 0.05f;

	[SerializeField]
	private Text lvlTF;

	[SerializeField]
	private Text xpTF;

	[SerializeField]
	private Image xpFillBar;

	private int xpAmount;

	private int xpIncrease;

	private int targetXP;

	private float lerpVal;

	private bool bUpdating;

	public void UpdateXPDisplay(float xp = -1f)
	{
		if (xp < 0f)
		{
			xp = xpAmount = GlobalAppData.instance.playerProfile.xp;
		}
		playerLevelConfig playerLevelInfo = GlobalAppData.instance.GetPlayerLevelInfo();
		lvlTF.text = playerLevelInfo.playerLevel.ToString();
		xpTF.text = (int)xp + " / " + playerLevelInfo.xpNext;
		// The fill is progress within the current level: base 100, next 200 and 150 XP give 0.5.
		float fillAmount = (xp - playerLevelInfo.xpBase) / (float)(playerLevelInfo.xpNext - playerLevelInfo.xpBase);
		xpFillBar.fillAmount = fillAmount;
	}

	public void AddXP(int amount)
	{
		Debug.Log("ADDING XP : " + amount);
		// Only one gain animates at a time; a call made during an animation is dropped.
		if (bUpdating)
		{
			Debug.LogWarning("TRYING TO UPDATE XP ON HEADER WHILE IT IS ALREADY ANIMATING");
			return;
		}
		bUpdating = true;
		Debug.Log("STARTING XP : " + xpAmount);
		Debug.Log("TARGET XP : " + (xpAmount + amount));
		xpIncrease = amount;
		targetXP = xpAmount + xpIncrease;
		InvokeRepeating("CountUpXP", interval, interval);
	}

	private void CountUpXP()
	{
		// Steps of 0.05 every 0.05 seconds reach the target after about 20 ticks. Mathf.Lerp
		// clamps, so the last tick lands exactly on targetXP.
		lerpVal += interval;
		float xp = Mathf.Lerp((float)xpAmount, (float)targetXP, lerpVal);
		UpdateXPDisplay(xp);
		if (lerpVal >= 1f)
		{
			bUpdating = false;
			// The new total becomes the base for the next gain.
			xpAmount = targetXP;
			targetXP = 0;
			lerpVal = 0f;
			CancelInvoke("CountUpXP");
		}
	}
}
