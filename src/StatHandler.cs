/*
 * Counts the number in its text field up from targetValue - amount to targetValue, one tenth of
 * the way every 0.1 seconds, taking about a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatHandler : MonoBehaviour
{
	[SerializeField]
	private Text textField;

	private float startValue;

	private float targetValue;

	private float lerpVal;

	public void AddAmount(float targetValue, float amount)
	{
		this.targetValue = targetValue;
		startValue = targetValue - amount;
		InvokeRepeating("CountUp", 0.1f, 0.1f);
	}

	private void CountUp()
	{
		// The value is read before the step, so a target of 100 and an amount of 30 shows 70, 73,
		// 76 and so on up to 100. Resetting lerpVal at the end lets the next count start from the
		// beginning.
		float shownValue = Mathf.Lerp(startValue, targetValue, lerpVal);
		lerpVal += 0.1f;
		if (shownValue == targetValue)
		{
			CancelInvoke("CountUp");
			lerpVal = 0f;
		}
		textField.text = shownValue.ToString("F0");
	}
}
