/*
 * Hero panel for one player, either the local player or the opponent depending on
 * PlayerTypeRepresenting. When Level reports that players are created, it resolves that player,
 * writes the name and level, sets the hero and hero unit icons, sets up the energy bars and
 * follows hero energy as a percentage. Clicking the hero unit selects its card once energy is
 * full. Dragging it puts the unit in hand and starts a drag, and any click reported by
 * InputHandler clears the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroDisplayHandler : MonoBehaviour
{
	public PlayerClientType PlayerTypeRepresenting;
	public HeroEnergyBarsHandler HeroEnergyBardsHandler;

	public Text heroPercentageTF;
	public Image HeroSprite;
	public Image HeroUnitSprite;
	public Animator SelectAnimator;

    public Text PlayerName;

	[SerializeField]
	private GameObject HeroUnitReadyHighlight;

    private float HeroPercentage = 0f;

	private Player PlayerBelongingTo;

	private bool HeroUnitSelected = false;

	void Start()
	{
		Level.Instance.OnPlayersCreated += SetupForPlayer;
		InputHandler.Instance.OnClicked += HandleClick;
	}

	void HandleClick(TrueSync.TSVector ignorePos)
	{
		SetHeroUnitSelectState(false);
	}

	void SetupForPlayer()
	{
		// Determine which player to display stats for
		PlayerSlot slotToDisplay = PlayerSlot.Player1;

		// The local player case shows its own faction, otherwise the enemy slot of the local
		// faction; both branches replace the Player1 default.
		if (PlayerTypeRepresenting == PlayerClientType.LocalPlayer)
		{
			slotToDisplay = GameManager.Instance.PlayerFaction;
		}
		else
		{
			slotToDisplay = Player.GetEnemySlotForSlot(GameManager.Instance.PlayerFaction);
		}

		PlayerBelongingTo = Level.Instance.GetPlayerForSlot(slotToDisplay);

        // Derived from the resolved slot, so the label uses the opponent or local user name to
        // match the displayed player, in the form "name - level".
        bool isOpponent = PlayerBelongingTo.Slot != GameManager.Instance.PlayerFaction ? true : false;

        if (isOpponent)
        {
            PlayerName.text = GameManager.Instance.OpponentPlayerUserName + " - " + PlayerBelongingTo.PlayerLevel.ToString();
        }
        else
        {
            PlayerName.text = GameManager.Instance.LocalPlayerUserName + " - " + PlayerBelongingTo.PlayerLevel.ToString();
        }


		// Set Hero and Hero Unit Images
		SetImages(PlayerBelongingTo.HeroId);
		HeroEnergyBardsHandler.Setup(PlayerBelongingTo);
		PlayerBelongingTo.OnHeroEnergyChanged += SetHeroPercentage;
	}

	void SetImages(string id)
	{

		// The dictionary indexer throws if the hero id has no commander data.
		CommanderData commanderData = GlobalAppData.instance.commanderDataDictionary[id];
		HeroSprite.sprite = GlobalAppData.instance.GetUnitIcon(commanderData.uniqueID);
		HeroUnitSprite.sprite = GlobalAppData.instance.GetUnitIcon(commanderData.heroUnitInstanceID);

        HeroSprite.gameObject.SetActive(true);
		HeroUnitSprite.gameObject.SetActive(true);
	}

	void SetHeroPercentage(float percentage)
	{
		// One decimal place, e.g. 42.57 shows "42.6 %"; the ready highlight appears only at
		// exactly 100.
		heroPercentageTF.text = percentage.ToString("F1") + " %";
		HeroUnitReadyHighlight.SetActive(percentage == 100f);
	}

	public void OnHeroUnitClicked()
	{
		// Selecting needs full energy (100) and no hero unit already on the field.
		if (PlayerBelongingTo.HeroEnergy < 100f || PlayerBelongingTo.HasHeroUnitOnField)
			return;

		SetHeroUnitSelectState(true);
		Level.Instance.SelectCardForLocalPlayer(PlayerBelongingTo.HeroMechanic.HeroUnitForCurrentStage);
	}

	public void OnHeroUnitDragged()
	{
		// Dragging is gated only by CanPlayHeroUnit, apart from the click checks.
		if (!PlayerBelongingTo.CanPlayHeroUnit)
			return;

		Level.Instance.AddEntityForPlayerInHand(PlayerBelongingTo.HeroMechanic.HeroUnitForCurrentStage, PlayerBelongingTo.Slot);
		// CardDragHandler moves the hero unit icon object, using the short drag distance.
		CardDragHandler.Instance.RegisterDragCardObj(HeroUnitSprite.gameObject, DragDistanceType.Short);
		InputHandler.Instance.SetDragging(true);
	}

	void SetHeroUnitSelectState(bool newState)
	{
		// SelectAnimator is optional, and the flag is stored either way.
		if (SelectAnimator != null)
			SelectAnimator.SetBool("Selected", newState);

		HeroUnitSelected = newState;
	}
}
