/*
 * Match overlay driven by Level events. It switches between the waiting, reconnect and game-over
 * panels as the game state changes, shows an overtime banner for OvertimeDisplayTime seconds, and
 * plays a not-enough-energy animation. On game over it compares both players' battle points to
 * pick the headline and the winner labels. It then posts the result through GameManager and shows
 * the medal change when the answer arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlayScreenHandler : MonoBehaviour {

	public float OvertimeDisplayTime = 3.0f;
	public GameObject DarkBackground;

	public GameObject GameOverMenu;
	public GameObject WaitingForPlayerMenu;
	public GameObject Overtime;
	public GameObject ReconnectView;

	private Player localPlayer;
	private Player otherPlayer;
	public Animator localPlayerAnim;
	public Animator otherPlayerAnim;

	public Animator NotEnoughEnergyAnimator;

	public Text TxtHeadline;
	public Text ResultLocalPlayerTF;
	public Text ResultOtherPlayerTF;
	public Text LocalPlayerNameTF;
	public Text OtherPlayerNameTF;
	public Text TxtEarnedMedals;

	private MatchResultType matchResult = MatchResultType.Draw;
	private GameManager gm;

	private void Start() {
		Level.Instance.OnNotEnoughEnegry += ShowNotEnoughEnergy;
		Level.Instance.OnGameStateChanged += ActivateGameStateMenu;
		// Applies the current state at once, since the event only reports later changes.
		ActivateGameStateMenu(Level.Instance.CurrentGameState);

		Level.Instance.OnOvertimeBegan += OvertimeStarted;
	}

	public void ShowNotEnoughEnergy(){
		NotEnoughEnergyAnimator.SetTrigger("Show");
	}

	private void ActivateGameStateMenu(GameState newState) {
		// Every panel is hidden first so only the one for newState stays on; the overtime banner
		// is not touched here.
		WaitingForPlayerMenu.SetActive(false);
		GameOverMenu.SetActive(false);
		DarkBackground.SetActive(false);
		ReconnectView.SetActive(false);

		switch (newState) {
			case GameState.WaitingForPlayers: {
				WaitingForPlayerMenu.SetActive(true);
				DarkBackground.SetActive(true);
				break;
			}
			case GameState.Reconnect:{
				ReconnectView.SetActive(true);
				break;
			}
			case GameState.Over: {
				GameOverMenu.SetActive(true);
				TxtHeadline.text = DetermineOutcome();
				DarkBackground.SetActive(true);
				break;
			}
			default: break;
		}
	}

	private void OvertimeStarted() {
		Overtime.gameObject.SetActive(true);
		// The banner hides itself after OvertimeDisplayTime seconds, 3 by default.
		Invoke("TurnOffOverlayDisplay", OvertimeDisplayTime);
	}

	private void TurnOffOverlayDisplay(){
		Overtime.gameObject.SetActive(false);
	}

	private string DetermineOutcome() {
		// Also sets gm, which OnGoToMenuClicked relies on, so leaving depends on the game-over
		// menu having been shown.
		localPlayer = Level.Instance.GetPlayerForSlot(GameManager.Instance.PlayerFaction);
		otherPlayer = Level.Instance.GetPlayerForSlot(Player.GetEnemySlotForSlot(GameManager.Instance.PlayerFaction));

		this.gm = GameManager.Instance;

		var didWin = false;
		var message = "Draw";

		ResultLocalPlayerTF.text = string.Empty;
		ResultOtherPlayerTF.text = string.Empty;
		LocalPlayerNameTF.text = GameManager.Instance.LocalPlayerUserName;
		OtherPlayerNameTF.text = GameManager.Instance.OpponentPlayerUserName;


		// If the opponent left, the points are neither compared nor posted.
		if (otherPlayer.InGame==false){
			return "Player left!";
		}

		// Equal points keep the Draw message and leave matchResult unchanged.
		if (localPlayer.BattlePointsCount > otherPlayer.BattlePointsCount) {
			message = "Victory";
			didWin = true;
			matchResult = MatchResultType.Win;

			ResultLocalPlayerTF.text = "Winner";
			ResultOtherPlayerTF.text = "Loser";
		}
		if (localPlayer.BattlePointsCount < otherPlayer.BattlePointsCount) {
			message = "Defeat";

			ResultLocalPlayerTF.text = "Loser";
			ResultOtherPlayerTF.text = "Winner";
			matchResult = MatchResultType.Lose;
		}

		localPlayerAnim.SetInteger("BattlePointsAmount", localPlayer.BattlePointsCount);
		otherPlayerAnim.SetInteger("BattlePointsAmount", otherPlayer.BattlePointsCount);

		
		//record win for rewards
		if (didWin) {
			GlobalAppData.instance.DEBUG_ListMatchReward.Add((GameManager.IsSinglePlayer) ? MatchType.SinglePlayer : MatchType.MultiPlayer);
		}
		

		//use new match result backend call
		gm.PostMatchResult(matchResult, localPlayer.BattlePointsCount, (totalTrophies, earnedTrophies) => {
			// Runs when the post answers: it shows the medal change, then reloads the profile.
			TxtEarnedMedals.text = GetTrophyChange(earnedTrophies);
			
			gm.ReloadProfile(() => {
				Debug.Log("PostedMatchResult");
			});
		});

		return message;
	}

	/// <summary>
	/// For example, 12 gives "+12", -5 gives "-5" and 0 gives "0".
	/// </summary>
	private string GetTrophyChange(int earnedTrophies){
		return earnedTrophies.ToString("+#;-#;0");
	}

	public void OnGoToMenuClicked(){
		gm.LeaveRoom();
	}
}
