/*
 * Steps through tutorial screens, checks the typed player name, then saves it to the server and
 * loads IntroScene. Awake shows the first screen and sets hand index 0; each button press shows
 * the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

public class TutorialSceneHandler : MonoBehaviour
{
    [SerializeField]
    private Button nameConfirmButton;
    [SerializeField]
    private GameObject[] DEMO_tutorialScreens;
    [SerializeField]
    private InputField input;

    private int index = 0;

    private void Awake() {
        EnableTutorialScreen();
        GlobalAppData.instance.ChangeHandIndex(0);
    }

    // Called by the button to go through the tutorial
    public void OnButtonPress() {
        EnableTutorialScreen();
    }

    private void EnableTutorialScreen() {
        for (int i = 0; i < DEMO_tutorialScreens.Length; i++) {
            DEMO_tutorialScreens[i].SetActive(index == i);
        }
        // After the last screen, further presses hide every screen while index keeps rising.
        index++;
    }

    public void OnEditComplete() {
        string name = input.text;
        bool bLegalName = false;
        // Matches any character outside ASCII letters and digits; an empty name has none, so the
        // length check below rejects it.
        if (!Regex.IsMatch(name, @"[^a-zA-Z0-9]")) {
            Debug.Log("LEGAL NAME");
            bLegalName = true;
        } else {
            Debug.Log("ILLEGAL CHAR");
        }

        nameConfirmButton.interactable = (name.Length > 0 && bLegalName);
    }

    public void SetPlayerName() {
        string name = input.text;

        GlobalAppData.instance.playerProfile.username = name;
        GlobalAppData.instance.SaveProfileToServer(this.OnProfileSaveComplete);

    }

    /// <summary>
    /// IntroScene loads even when the save fails.
    /// </summary>
    private void OnProfileSaveComplete(bool bSuccess) {
        TransitionToMainMenu();
    }

    private void TransitionToMainMenu() {
        
        SceneManager.LoadSceneAsync("IntroScene");
    }
}
