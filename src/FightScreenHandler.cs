/*
 * Lobby screen. It shows the profile and loot crates, and asks for a player name when the profile
 * has none or otherwise shows the arena label. It starts single- or multiplayer games through
 * GameManager and opens the news, ladder and achievement popups from button command strings. The
 * bStartingGame flag lets only the first start request through.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightScreenHandler : ScreenHandlerBase
{

    [SerializeField]
    ProfileInfoHandler profileDisplay;

    [SerializeField]
    Text arenaNameTF;
    

    [SerializeField]
    LadderPopupHandler ladderPopup;

    [SerializeField]
    NewsPopupHandler newsPopup;

    [SerializeField]
    AchievementPopupHandler achievementPopup;

    [SerializeField]
    LootCrateDisplayHandler lootCrateDisplay;

    /// <summary>
    /// Set by the first start request and cleared only in Start, so later clicks cannot launch a
    /// second game.
    /// </summary>
    bool bStartingGame;

    public InputField Inp_PlayerName;
    public CanvasGroup CG_Multiplayer;

    private GameMode SelectedGameMode;

    void Awake () {

	}

	void Start () {
        bStartingGame = false;

        AllowPlayingMultiplayer();
	}

    /// <summary>
    /// Makes the multiplayer group fully visible and clickable.
    /// </summary>
    void AllowPlayingMultiplayer(){
        this.CG_Multiplayer.alpha = 1f;
        this.CG_Multiplayer.interactable = true;
    }

    public override void Initialise()
    {
        base.Initialise();

        profileDisplay.Initialise();
        lootCrateDisplay.Initialise();

        // An empty username shows the name input instead of the arena label, and the name input is
        // what SetPlayerName reads from.
        if (string.IsNullOrEmpty(GlobalAppData.instance.playerProfile.username))
        {
            this.Inp_PlayerName.gameObject.SetActive(true);
            this.arenaNameTF.gameObject.SetActive(false);
        }
        else
        {
            this.Inp_PlayerName.gameObject.SetActive(false);
            this.arenaNameTF.gameObject.SetActive(true);
            this.arenaNameTF.text = "Arena " + GlobalAppData.instance.getArenaLevel();

        }

    }

    public void OnStartSinglePlayer(int gameMode)
    {
        if (!bStartingGame)
        {
            GameManager.Instance.StartSinglePlayerGame(gameMode);
            bStartingGame = true;
        }
    }

    public void OnJoinGame(int gameMode)
    {
        if (!bStartingGame)
        {
            GameManager.Instance.StartMultiplayerGame(gameMode);
            bStartingGame = true;
        }
    }

    /// <summary>
    /// Commands are matched exactly; "tournament" and unknown strings do nothing.
    /// </summary>
    public void OnButtonPressed(string cmd)
    {
        switch(cmd)
        {
            case "news":
                ShowNews();
                break;

            case "ladder":
                ShowLadder();
                break;

            case "achievements":
                ShowAchievements();
                break;

            case "tournament":
                break;

            default: break;
        }
    }

    public void SetPlayerName()
    {
        // The name is read from the name input that Initialise shows.
        var newusername = this.Inp_PlayerName.text;

        GlobalAppData.instance.playerProfile.username = newusername;
        // Saved with a null callback, so nothing here reacts when the save finishes and the screen
        // is not reinitialised.
        GlobalAppData.instance.SaveProfileToServer(null);
    }

    void ShowLadder()
    {
        ladderPopup.gameObject.SetActive(true);
        ladderPopup.Initialise();
    }

    void ShowNews()
    {
        newsPopup.gameObject.SetActive(true);
        newsPopup.Initialise();
    }

    void ShowAchievements()
    {
        achievementPopup.gameObject.SetActive(true);
        achievementPopup.Initialise();
    }

     void OnDestroy() {
     }
}
