/*
 * Singleton in-game overlay that creates and tracks health bars, deploy timers and energy cost
 * pop-ups under their own canvas roots, and shows battle points for both players. Instance is set
 * in Awake but the tracking lists are made in Start, so creation calls rely on Start having run.
 * Battle point events are hooked once Level reports that players are created.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IngameUI : MonoBehaviour
{
    private static IngameUI _instance;

    [SerializeField]
    private GameObject SpawnAreaIndicator;

    public GameObject HealthBarsRoot;

    public GameObject DeployTimerRoot;

    public GameObject EnergyCostsRoot;

    public GameObject HealthBarPrefab;

    public GameObject DeployTimerPrefab;

    public GameObject EnergyCostsPrefab;

    [SerializeField]
    private Text BattlePointCounterP1;

    [SerializeField]
    private Text BattlePointCounterP2;

    public Canvas Canvas;

    private List<HealthBar> HealthBars;

    private List<DeployTimer> DeployTimers;

    public static IngameUI Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        HealthBars = new List<HealthBar>();
        DeployTimers = new List<DeployTimer>();

        Level.Instance.OnPlayersCreated += OnPlayerLoaded;
    }

    void OnPlayerLoaded()
    {
        Level.Instance.Player1.OnBattlePointsAmountChanged += OnRefreshBattlePointsForP1;
        Level.Instance.Player2.OnBattlePointsAmountChanged += OnRefreshBattlePointsForP2;
    }

    /// <summary>
    /// When the local faction is Player1 or Player2, Player1's points land on the first counter
    /// only if local is Player1, so BattlePointCounterP1 shows the local player and
    /// BattlePointCounterP2 the opponent.
    /// </summary>
    void OnRefreshBattlePointsForP1(int newValue)
    {

        if (GameManager.Instance.PlayerFaction == PlayerSlot.Player1)
            BattlePointCounterP1.text = newValue.ToString();
        else
            BattlePointCounterP2.text = newValue.ToString();

    }
    /// <summary>
    /// Mirror of the Player1 handler, keeping the same local-first counter layout.
    /// </summary>
    void OnRefreshBattlePointsForP2(int newValue)
    {

        if (GameManager.Instance.PlayerFaction == PlayerSlot.Player1)

        {
            BattlePointCounterP2.text = newValue.ToString();
        }
        else
        {
            BattlePointCounterP1.text = newValue.ToString();
        }
    }
    void ShowDropZone()
    {
        SpawnAreaIndicator.SetActive(true);
    }

    public void UpdateHPBarColorForEntity(Entity entity)
	{
		// Find returns null when no bar observes the entity, so this expects a bar to exist.
		HealthBar foundBar = HealthBars.Find(x => x.ObservedEntity == entity);
		foundBar.UpdateColor(entity.Model.PlayerSlotBelongingTo);
	}

    void HideDropZone()
    {
        SpawnAreaIndicator.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CreateHealthBarForEntity(Entity entity, HPBarDestroyType destroyType, bool useOffset = true, bool showHPText = false)
    {
        GameObject healthBarObj = GameObject.Instantiate(HealthBarPrefab);
        healthBarObj.transform.SetParent(HealthBarsRoot.transform);
		HealthBar healthbar = healthBarObj.GetComponent<HealthBar>();

        if (useOffset)
        {
			// Air units sit 50 above and others 30 below; a short collider (height under 2) moves
			// the bar up 10 and a tall one (4 or more) down 10, e.g. a ground unit with height 1.5
			// gets -20.
			int yPos = 50;

			if (entity.Model.EntityConfig.UnitType != UnitType.Air)
				yPos = -30;

			if (entity.GetComponent<BoxCollider2D>())
			{
				if (entity.GetComponent<BoxCollider2D>().size.y < 2)
					yPos += 10;

				if (entity.GetComponent<BoxCollider2D>().size.y >= 4)
					yPos -= 10;
			}

            // Offset must be set before SetupForEntity, which places the bar using it.
            healthbar.Offset = new Vector2(0, yPos);
        }

		healthbar.SetupForEntity(entity, destroyType, showHPText);

		HealthBars.Add(healthbar);
    }
	
	public void RemoveHealthBarForEntity(Entity entity)
	{
		// An entity without a bar is ignored here, unlike in UpdateHPBarColorForEntity.
		HealthBar foundBar = HealthBars.Find(x => x.ObservedEntity == entity);
		if(foundBar != null)
		{
			RemoveHealthBar(foundBar);
		}
	}

    public void RemoveHealthBar(HealthBar healthBar)
    {
        HealthBars.Remove(healthBar);
        Destroy(healthBar.gameObject);
    }

    public void CreateDeployTimerForEntity(Entity entity, bool useOffset = true)
    {
        GameObject deployTimerObj = GameObject.Instantiate(DeployTimerPrefab);
        deployTimerObj.transform.SetParent(DeployTimerRoot.transform);

		RectTransform rectTRans = (deployTimerObj.transform as RectTransform);

		// SetParent keeps world scale by default, so local scale is reset to 1 to match the
		// canvas.
		rectTRans.localScale = new Vector3(1, 1, 1);
        DeployTimer deployTimer = deployTimerObj.GetComponent<DeployTimer>();

        deployTimer.SetupForEntity(entity);

        DeployTimers.Add(deployTimer);
    }

    public void RemoveDeployTimer(DeployTimer deployTimer)
    {
        DeployTimers.Remove(deployTimer);
        Destroy(deployTimer.gameObject);
    }

    public void RemoveDeployTimerForEntity(Entity entity)
    {
        DeployTimer foundBar = DeployTimers.Find(x => x.ObservedEntity == entity);
        if(foundBar != null) {
            RemoveDeployTimer(foundBar);
        }
    }

    public void CreateEnergyElement(Vector2 pos, PlayerSlot slot, int value) {
        GameObject energyObj = GameObject.Instantiate(EnergyCostsPrefab);
        EnergyCostsElement energyElem = energyObj.GetComponent<EnergyCostsElement>();

        energyObj.transform.SetParent(EnergyCostsRoot.transform);
        RectTransform rectTrans = (energyObj.transform as RectTransform);
        rectTrans.localScale = new Vector3(1, 1, 1);

        // Setup must come first so the position and text are in place before Play starts the
        // animation that ends with the element destroying itself.
        energyElem.Setup(pos, value);
        energyElem.Play(slot);
    }
}
