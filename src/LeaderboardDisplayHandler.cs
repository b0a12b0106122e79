/*
 * Fills one leaderboard row from a ladder entry. Position and trophies are turned into strings,
 * and the username is shown as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardDisplayHandler : MonoBehaviour
{

    // control references
    [SerializeField]
    private Text positionTF;
    [SerializeField]
    private Text usernameTF;
    [SerializeField]
    private Text trophyTF;

    public void Initialise(LadderEntry info)
    {
        positionTF.text = info.position.ToString();
        usernameTF.text = info.username;
        trophyTF.text = info.trophies.ToString();
    }
}
