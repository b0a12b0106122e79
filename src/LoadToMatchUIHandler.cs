/*
 * Drives the matchmaking loading screen. It shows "Found Player" once two players are present and
 * listens to animator behaviours for fade-in and finish. It polls those flags in Update so each
 * GameManager scene transition runs once, and a left mouse press cancels matchmaking by leaving
 * the room.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadToMatchUIHandler : MonoBehaviour {
    public Text Txt_LoadingText;
    public CanvasGroup CG_BG;
    public Animator BG_Animator;

    private bool BGFadedIn = false;
    private bool MainUISceneHidden = false;

    private bool UIFinished = false;
    private bool UIHidden = false;

    // Use this for initialization
    void Start() {
    

		// If both players are already present, the connection event will not report it, so the
		// found state is set now.
		if (GameManager.Instance.PlayerCount == 2)
			HandlePlayerConnected ();

        // These behaviour callbacks only set flags; the work happens in Update.
        BG_Animator.GetBehaviour<AnimatorEnteredState>().OnStateEntered += HandleUIFadedIn;
        BG_Animator.GetBehaviour<AnimatorFinished>().OnStateEntered += HandleUIFinished;

        GameManager.Instance.OnPlayerConnected += HandlePlayerConnected;
    }

    void OnDestroy() {
        if (GameManager.Instance != null)
            GameManager.Instance.OnPlayerConnected -= HandlePlayerConnected;
    }

    void HandleUIFinished() {
        UIFinished = true;
    }

    void HandleUIFadedIn() {
        BGFadedIn = true;
    }


    // Update is called once per frame
    void Update() {
        // The intro scene is hidden once the background has faded in, and the second flag makes it
        // happen once.
        if (BGFadedIn && !MainUISceneHidden) {
            GameManager.Instance.HideIntroScene();
            MainUISceneHidden = true;
        }

        if (UIFinished && !UIHidden) {
            // Invoke calls GameManager's HideLoadScene by name after 4 seconds, so the load scene
            // stays up a while after the animation finishes.
            GameManager.Instance.Invoke("HideLoadScene", 4f);
            UIHidden = true;
        }
        // Any left-click while this component updates cancels matchmaking.
        if(Input.GetMouseButtonDown(0))
        {
            Debug.Log("PLAYER HAS CLICKED");
            CancelMatchmaking();
        }
    }

    void HandlePlayerConnected() {
        SetLoadingText("Found Player");
        BG_Animator.SetBool("FoundPlayer", true);
    }

    void SetLoadingText(string newTxt) {
        Txt_LoadingText.text = newTxt;
    }

    public void CancelMatchmaking() {
        Debug.Log("CANCEL MATCHMAKING");
        GameManager.Instance.LeaveRoom();
    }
}
