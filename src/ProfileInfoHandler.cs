/*
 * Initialise reads the player profile held by global app data at the moment of the call and writes
 * its username and trophy count into text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileInfoHandler : MonoBehaviour {

    // control references
    [SerializeField]
	private Text nameTF;
    [SerializeField]
    private Text clanNameTF;
    [SerializeField]
    private Image clanEmblemHolder;
    [SerializeField]
    private Text trophiesCountTF;

    public void Initialise() {

        ProfileData profile = GlobalAppData.instance.playerProfile;

        nameTF.text = profile.username;
        trophiesCountTF.text = profile.trophies.ToString();

    }
}
