/*
 * Shows the level's game time as minutes:seconds by listening to Level events from Start, and
 * turns the text red when the state becomes overtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour {

    public Text TimeText;

	// Use this for initialization
	void Start () {
        Level.Instance.OnGameTimeChanged += HandleGameTimeChanged;
        Level.Instance.OnGameStateChanged += HandleGameStateChanged;
	}

    void HandleGameTimeChanged(float newTime) {
        string clockTime = ConvertToClockTime(newTime);
        TimeText.text = clockTime;
    }

    string ConvertToClockTime(float newTime) {
        // Truncates to whole minutes and seconds, e.g. 125.7 gives 2 and 5, shown as "2:05" since
        // seconds pad to two digits.
        int mins = (int)(newTime / 60f);
        int secs = (int)(newTime - mins * 60);

        string clockTime = mins + ":" + secs.ToString("00");

        return clockTime;
    }

    void HandleGameStateChanged(GameState state) {
        // Only overtime changes the colour; other states leave it as it is.
        if (state == GameState.Overtime)
            TimeText.color = Color.red;
    }
}
