/*
 * Keeps one scene-persistent object holding the player's profile and the game's static tables, and
 * passes profile, upgrade, ladder, news, store and lucky box requests on to the backend. Awake
 * reconciles PlayerPrefs with the client version, keeps the first instance across scene loads and
 * destroys later copies. PrepareGameData must finish before the tables are used: it fills each
 * list from asset bundles, builds id-keyed dictionaries for six of them and derives per-rarity
 * upgrade costs. Most backend requests show the UI overlay, wait for the answer, hide the overlay
 * and then notify the caller. Saves and upgrades keep their caller's callback in a field until the
 * answer arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GlobalAppData : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key under which the client version last seen on this device is stored as text;
	/// InitializePlayerPrefs compares against it.
	/// </summary>
	private const string gameVersionID = "gameVersion";
	/// <summary>
	/// PlayerPrefs key that keeps the selected hand index between sessions.
	/// </summary>
	private const string activeDeckIndexID = "activeDeckIndex";

	/// <summary>
	/// Set by the first Awake; other classes reach the profile and tables through this field.
	/// </summary>
	public static GlobalAppData instance;
    [SerializeField] private GameDataLoader dataLoader;
    [SerializeField] private BackendManager onlineServices;
	/// <summary>
	/// Unit ids that PopulateCurrentDeckWithDefaultCards copies into the active hand.
	/// </summary>
	[SerializeField] private List<string> defaultHandIDs = null;

	public ProfileData playerProfile { get; set; }
	public List<unitData> units = new List<unitData>();
	/// <summary>
	/// Keyed by uniqueID and rebuilt from units after loading; the stat mod, weapon, projectile,
	/// commander and global variable dictionaries are built the same way.
	/// </summary>
	public Dictionary<string, unitData> unitsDictionary = new Dictionary<string, unitData>();
	public List<CommanderData> commanderData = new List<CommanderData>();
	public Dictionary<string, CommanderData> commanderDataDictionary = new Dictionary<string, CommanderData>();
	public List<StatModData> statMods = new List<StatModData>();
	public Dictionary<string, StatModData> statModsDictionary = new Dictionary<string, StatModData>();
	public List<attackData> weapons = new List<attackData>();
	public Dictionary<string, attackData> weaponsDictionary = new Dictionary<string, attackData>();
	public List<damageData> projectiles = new List<damageData>();
	public Dictionary<string, damageData> projectilesDictionary = new Dictionary<string, damageData>();
    public List<cardUpgradeMatrix> cardUpgradeMatrices = new List<cardUpgradeMatrix>();
	public List<playerLevelConfig> playerLevelConfigs = new List<playerLevelConfig>();


	public int activeDeckIndex { get; private set; }
	/// <summary>
	/// Set once loading finishes; while it is true, later PrepareGameData calls skip loading.
	/// </summary>
	public bool IsPrepared { get; set; }

	public List<arenaData> arenaDataList = new List<arenaData>();
	public List<missionData> missionData = new List<missionData>();
	public Dictionary<string, missionData> missionDataDictionary = new Dictionary<string, missionData>();

	public List<cardStore> cardStoreData = new List<cardStore>();
	public List<boxStore> boxStoreData = new List<boxStore>();

	public List<storeScheduleConfig> storeScheduleConfigData = new List<storeScheduleConfig>();

	/// <summary>
	/// Last non-null status from the backend; a failed refresh leaves it unchanged.
	/// </summary>
	public LuckyBox.LuckyBoxStatus luckyBoxStatus;

	public List<GlobalVariables> globalVariables = new List<GlobalVariables>();
	public GlobalVariableDictionary globalVariableDictionary = new GlobalVariableDictionary();

	//DEBUG
	public List<MatchType> DEBUG_ListMatchReward = new List<MatchType>();

	/// <summary>
	/// Built by PrepareUpgradeMatrix and indexed by unit rarity: 0 common, 1 rare, 2 epic, 3
	/// special.
	/// </summary>
	public UpgradeData[] upgrades { get; private set; }

	#region UnityFunctions

	void Awake()
	{
		// Runs before the singleton check, so a duplicate also reconciles PlayerPrefs before it is
		// destroyed.
		InitializePlayerPrefs();
		if ( instance == null )
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else if ( instance != this )
		{
			Destroy(this.gameObject);
		}
	}

	private void InitializePlayerPrefs()
	{
		bool delete = false;
		bool setVersion = false;

		System.Version cachedClientGameVersion = GameVersion.ClientGameVersion;

		// Three cases: no stored version wipes all PlayerPrefs and stores the current one; an
		// older stored version, e.g. 1.2 against 1.3, only rewrites the version and keeps the
		// other prefs; an equal or newer one changes nothing.
		if(PlayerPrefs.HasKey(gameVersionID))
		{
			string clientGameVersion = PlayerPrefs.GetString(gameVersionID);
			// System.Version throws if the stored string is not a valid version.
			System.Version version = new System.Version(clientGameVersion);

			if ( version.CompareTo(cachedClientGameVersion) < 0)
			{
				setVersion = true;
			}
		}
		else
		{
			delete = true;
			setVersion = true;
		}

		if( delete )
		{
			PlayerPrefs.DeleteAll();
			Debug.Log("PlayerPrefs are deleted.");
		}

		if (setVersion)
		{
			PlayerPrefs.SetString( gameVersionID, cachedClientGameVersion.ToString());
		}

		// A missing index defaults to 0 and is written back, so the key exists afterwards.
		if ( PlayerPrefs.HasKey( activeDeckIndexID))
		{
			activeDeckIndex = PlayerPrefs.GetInt(activeDeckIndexID);
		}
		else
		{
			activeDeckIndex = 0;
			PlayerPrefs.SetInt( activeDeckIndexID, activeDeckIndex);
		}
	}

	public void ChangeHandIndex(int newIndex)
	{
		// Updates the pref and the profile's currentHand but does not contact the server; the
		// backend sees the change only with the next SaveProfileToServer.
		activeDeckIndex = newIndex;
		PlayerPrefs.SetInt(activeDeckIndexID, activeDeckIndex);
		this.playerProfile.currentHand = activeDeckIndex;
	}


	public IEnumerator PrepareGameData( System.Action<bool> callback)
	{
		// Tables load only on the first call. Every call reports true to the callback, because
		// nothing here detects a failure.
		if( !IsPrepared)
		{
			yield return LoadAllGameData();

			IsPrepared = true;
		}

		if ( callback != null )
		{
			callback(true);
		}

		yield return null;
	}

	public void ChangePlayerGeneral( string newGeneralID)
	{
		playerProfile.hands[activeDeckIndex].generalID = newGeneralID;
		SaveProfileToServer();
	}

	public void SavePlayerHand()
	{
		SaveProfileToServer();
	}

	public void PopulateCurrentDeckWithDefaultCards(System.Action<bool> callback)
	{
		// A copy, so later edits to the hand leave defaultHandIDs untouched; the active hand's
		// previous unit list is replaced.
		playerProfile.hands[activeDeckIndex].unitIDs = new List<string>(defaultHandIDs);

		SaveProfileToServer(callback);
	}

	/// <summary>
	/// One stored callback: each save's own, so a save with none calls none when it finishes.
	/// </summary>
	System.Action<bool> saveProfileCallback;
	public void SaveProfileToServer( System.Action<bool> callback = null)
	{
		// Overwrites any pending callback: if a second save starts before the first answers, both
		// answers go to the second caller.
		saveProfileCallback = callback;

		if( UIManager.instance != null)
		{
			UIManager.instance.ToggleScreenOverlay(true);
		}

		// The backend answers through SaveProfileCallback, which hides the overlay shown above.
		onlineServices.UpdateUserData(playerProfile, SaveProfileCallback);
	}

	private void SaveProfileCallback(bool bSuccess)
	{
		if(bSuccess)
		{
			Debug.Log("SAVE SUCCESS");
		}
		else
		{
			Debug.LogWarning("FAILED TO UPDATE PROFILE");
		}

		// The overlay is hidden before the caller is notified.
		if ( UIManager.instance != null)
		{
			UIManager.instance.ToggleScreenOverlay(false);
		}

		if ( saveProfileCallback != null )
		{
			saveProfileCallback(bSuccess);
		}
	}

	public Sprite GetUnitIcon(string id)
	{
		// Loads from the Resources path UnitIcons/<id>; Resources.Load returns null when no sprite
		// is found there.
		return Resources.Load<Sprite>("UnitIcons/" + id);
	}

	System.Action<bool, unitData> upgradeCallback;
	public void RequestUpgrade(string itemID, System.Action<bool, unitData> callback)
	{
		// As with saves, a later upgrade request replaces this stored callback.
		upgradeCallback = callback;

		if( UIManager.instance != null)
		{
			UIManager.instance.ToggleScreenOverlay(true);
		}

		onlineServices.UpgradeCard(itemID, UpgradeCallback);
	}

	void UpgradeCallback(bool bSuccess, UpgradeInformation upg)
	{
		if( UIManager.instance != null)
		{
			UIManager.instance.ToggleScreenOverlay(false);
		}

		if( bSuccess)
		{	
			if ( UIManager.instance != null)
			{
				UIManager.instance.UpdateHeaderXP(upg.upgInfo.xpReward);
                // The cost is passed negated, so the header's soft currency goes down by scCost
                // while XP goes up by xpReward.
                UIManager.instance.UpdateHeaderSC(-upg.upgInfo.scCost);

				UIManager.instance.ReInitialiseDeckScreen();
			}
			else
			{
				Debug.LogWarning("UI MANAGER IS NOT ASSIGNED");
			}
		}

		// Reached on failure too, passing upg.unit together with false.
		if (upgradeCallback != null)
			upgradeCallback(bSuccess, upg.unit);
	}

	public void RequestLadderData(System.Action<bool, LadderInfo> callback)
	{
		// Unlike the save and upgrade paths, this one needs UIManager.instance to be set.
		UIManager.instance.ToggleScreenOverlay(true);

		onlineServices.GetLeaderboard((ladderInfo) =>
			{
				// A null ladderInfo means failure; both branches hide the overlay before they
				// notify.
				if (ladderInfo != null)
				{
					Debug.Log("SUCCESS GETTING LADDER DATA");
					UIManager.instance.ToggleScreenOverlay(false);
					if (callback != null)
						callback(true, ladderInfo);
				}
				else
				{
					Debug.Log("ERROR GETTING LADDER DATA");
					UIManager.instance.ToggleScreenOverlay(false);
					if (callback != null)
						callback(false, null);
				}
			});
	}

	public void RequestNewsData(System.Action<bool, List<NewsItem>> callback)
	{
		UIManager.instance.ToggleScreenOverlay(true);

	    List<NewsItem> newsItems = new List<NewsItem>();
        // RequestNews answers at once through the out parameter, so the overlay is shown and
        // hidden within this call, and the empty list made above is replaced by whatever it
        // writes.
        bool result = onlineServices.RequestNews(out newsItems);
        if (result)
	    {
	        Debug.Log("SUCCESS GETTING NEWS DATA");
	        UIManager.instance.ToggleScreenOverlay(false);
	        if (callback != null)
	            callback(true, newsItems);
	    }
	    else
	    {
            Debug.LogWarning("ERROR GETTING NEWS DATA");
	        UIManager.instance.ToggleScreenOverlay(false);
	        if (callback != null)
	            callback(false, newsItems);
	    }
	}

	public void RequestLuckyBoxStatusData(System.Action<bool, LuckyBox.LuckyBoxStatus> callback)
	{
		onlineServices.GetLuckyBoxStatus((result) => 
		                                 {
											if ( result != null)
											{
												luckyBoxStatus = result;
												
											}
											// On failure the callback gets false with the
											// previously stored status; callback is not checked
											// for null here.
											callback(result != null, luckyBoxStatus);
		                                 });
	}

	public void RequestStoreData(System.Action<bool, StoreData> callback)
	{
		onlineServices.RequestStoreData(callback);
	}

	public void PurchaseStoreCard(StoreCardData card, System.Action<bool, StoreData> callback)
	{
		onlineServices.PurchaseStoreCard(card, callback);
	}

	public void PurchaseStoreCrate(StoreCrateData crate, System.Action<luckyBoxData> callback)
	{
		// The purchase runs inside the lucky box flow; a non-null result is stamped with the crate
		// id before it is forwarded.
		UIManager.instance.OpenLuckyBox(onlineServices, LuckyBox.SlotType.Store, crate.id, crate.cost, 0, 
			(lbData) => 
			{
				if ( lbData != null )
				{
					lbData.luckyBoxID = crate.id;
				}
				callback(lbData);
			});
	}

	private IEnumerator LoadAllGameData()
	{
		if( dataLoader != null )
		{
			// Asset bundles must be ready before any table can be read from them.
			yield return dataLoader.InitializeAssetBundles();

			var tasks = new List<IEnumerator>();
			AddTask<attackData>(tasks, weapons);
			AddTask<unitData>(tasks, units);
			AddTask<boxStore>(tasks, boxStoreData);
			AddTask<damageData>(tasks, projectiles);
			AddTask<StatModData>(tasks, statMods);
			AddTask<CommanderData>(tasks, commanderData);
			AddTask<cardUpgradeMatrix>(tasks, cardUpgradeMatrices);
			AddTask<playerLevelConfig>(tasks, playerLevelConfigs);
            AddTask<arenaData>(tasks, arenaDataList);
			AddTask<missionData>(tasks, this.missionData);
			AddTask<cardStore>(tasks, cardStoreData);
			AddTask<storeScheduleConfig>(tasks, storeScheduleConfigData);
			AddTask<GlobalVariables>(tasks, globalVariables);

			// Each yielded task runs as a nested coroutine, so the tables load one after another
			// in the order added.
			foreach (var task in tasks)
			{
				yield return task;
			}

			// Dictionaries are built only after every list is filled; a duplicate uniqueID in a
			// table makes Dictionary.Add throw and ends the load here.
			TurnListIntoDictioanry<StatModData>( statMods, out statModsDictionary);
			TurnListIntoDictioanry<unitData>( units, out unitsDictionary);
			TurnListIntoDictioanry<attackData>( weapons, out weaponsDictionary);
			TurnListIntoDictioanry<damageData>( projectiles, out projectilesDictionary);
			TurnListIntoDictioanry<CommanderData>( commanderData, out commanderDataDictionary);
			TurnListIntoDictioanry<GlobalVariables>( globalVariables, out globalVariableDictionary.dictionary);

			PrepareUpgradeMatrix();
			
			// With the loader cleared, later calls skip the whole load, so the tables are filled
			// only once.
			dataLoader = null;
		}

		yield return null;
	}

	private void TurnListIntoDictioanry<T>( List<T> list, out Dictionary<string, T> dictionary) where T : IUniqueId
	{
		// A new dictionary replaces the old one, so keys from an earlier build do not survive.
		dictionary = new Dictionary<string, T>();
		foreach ( var item in list)
		{
			dictionary.Add( item.uniqueID, item);
		}
	}

	private void AddTask<T>(IList<IEnumerator> tasks, List<T> container) where T : new()
	{
		// The sheet name is the type's full name from typeof(T).ToString(), so renaming a data
		// class changes which file is read.
		string sheetName = typeof(T).ToString ();
		tasks.Add(dataLoader.LoadAssetBundleJSONFile<T>(sheetName, container));
	}

    private void PrepareUpgradeMatrix()
    {
	    upgrades = new UpgradeData[4];
		UpgradeData upgradeCommon = new UpgradeData();
		UpgradeData upgradeRare = new UpgradeData();
		UpgradeData upgradeEpic = new UpgradeData();
		UpgradeData upgradeSpecial = new UpgradeData();

	    // Each matrix row is one level. A rarity gets an entry for a row only where that row's
	    // card amount for it is above 0, and MaxLevel is the count kept. Example: common_Amount
	    // values 2, 4, 0 give two common costs and MaxLevel 2; a zero in a middle row shifts later
	    // rows down one level.
	    int amt = cardUpgradeMatrices.Count;

	    for ( int i = 0; i < amt; i++ )
	    {
		    UpgradeCostData actualUpgradeCommon = new UpgradeCostData();
		    actualUpgradeCommon.cardCost = cardUpgradeMatrices[i].common_Amount;
            actualUpgradeCommon.scCost = cardUpgradeMatrices[i].common_Gold;
		    actualUpgradeCommon.xpReward = cardUpgradeMatrices[i].common_XP; 
			if(cardUpgradeMatrices[i].common_Amount > 0)
			    upgradeCommon.upgradeCosts.Add(actualUpgradeCommon);

		    UpgradeCostData actualUpgradeRare = new UpgradeCostData();
		    actualUpgradeRare.cardCost = cardUpgradeMatrices [i].rare_Amount;
            actualUpgradeRare.scCost = cardUpgradeMatrices[i].rare_Gold;
		    actualUpgradeRare.xpReward = cardUpgradeMatrices[i].rare_XP; 
			if(cardUpgradeMatrices[i].rare_Amount > 0)
			    upgradeRare.upgradeCosts.Add(actualUpgradeRare);

		    UpgradeCostData actualUpgradeEpic = new UpgradeCostData();
		    actualUpgradeEpic.cardCost = cardUpgradeMatrices [i].epic_Amount;
            actualUpgradeEpic.scCost = cardUpgradeMatrices[i].epic_Gold;
		    actualUpgradeEpic.xpReward = cardUpgradeMatrices[i].epic_XP; 
			if(cardUpgradeMatrices[i].epic_Amount > 0)
			    upgradeEpic.upgradeCosts.Add(actualUpgradeEpic);

		    UpgradeCostData actualUpgradeSpecial = new UpgradeCostData();
		    actualUpgradeSpecial.cardCost = cardUpgradeMatrices [i].special_Amount;
            actualUpgradeSpecial.scCost = cardUpgradeMatrices[i].special_Gold;
		    actualUpgradeSpecial.xpReward = cardUpgradeMatrices[i].special_XP; 
			if(cardUpgradeMatrices[i].special_Amount > 0)
				upgradeSpecial.upgradeCosts.Add(actualUpgradeSpecial);
		}
	    upgradeCommon.MaxLevel = upgradeCommon.upgradeCosts.Count;
	    upgradeRare.MaxLevel = upgradeRare.upgradeCosts.Count;
	    upgradeEpic.MaxLevel = upgradeEpic.upgradeCosts.Count;
	    upgradeSpecial.MaxLevel = upgradeSpecial.upgradeCosts.Count;
	    // This order must match the unit rarity values, which GetUpgradeInfo uses as the index.
	    upgrades [0] = upgradeCommon;
	    upgrades [1] = upgradeRare;
	    upgrades [2] = upgradeEpic;
		upgrades [3] = upgradeSpecial;
    }
   
	#endregion UnityFunctions

	public int getArenaLevel(){

		// Updating first may change arenaLevel and start saves before the value is read.
		updateArenaLevel();

		int arenalevel = playerProfile.arenaLevel;

		Debug.Log ("arenaLevel: "+ arenalevel);

		return arenalevel;
	}

	/// <summary>
	/// If no row matches the current arena, index stays 0. Each promotion or demotion moves one
	/// row, recurses until stable and saves after every step. Example: arenaLevel 0 always promotes
	/// to arenaDataList[1].Arena. The last row never promotes, and a demotion needs a row before it.
	/// </summary>
	public void updateArenaLevel(){
		int index = 0;
		for(int i = 0; i < arenaDataList.Count; i++){
			if(arenaDataList[i].Arena == playerProfile.arenaLevel){
				index = i;
				break;
			}
		}
		
		if(index + 1 < arenaDataList.Count && (playerProfile.trophies >= arenaDataList[index].GoUp || playerProfile.arenaLevel == 0)){
			Debug.Log("Rank Up Arena");
			index++;
			playerProfile.arenaLevel = arenaDataList[index].Arena;
			updateArenaLevel();
			SaveProfileToServer( (bool updated) => { });
		}
		// This check runs after any promotion and uses the advanced index.
		if(playerProfile.trophies < arenaDataList[index].GoDown){
			Debug.Log("Rank Down Arena");
			index--;
			playerProfile.arenaLevel = arenaDataList[index].Arena;
			updateArenaLevel();
			SaveProfileToServer( (bool updated) => { });
		}
	}


	public UpgradeInformation GetUpgradeInfo(string id, int level = -1)
	{
		UpgradeInformation upg = new UpgradeInformation();
		// Both lookups throw KeyNotFoundException when id is missing from the unit table or the
		// player's collection.
		upg.unit = instance.unitsDictionary[id];

		upg.cardInfo = instance.playerProfile.cardCollection[id];
		

		if ( upg.unit.rarity >= 0 )
		{
			// -1 selects the card's current level; the cost at that index is the one for the next
			// upgrade. At or past MaxLevel, upgInfo stays unset, and a negative rarity skips the
			// lookup.
			int actualLevel = level == -1 ? upg.cardInfo.level : level;
			if (actualLevel < instance.upgrades[upg.unit.rarity].upgradeCosts.Count)
			{
				upg.upgInfo = instance.upgrades[upg.unit.rarity].upgradeCosts[actualLevel];
			}
		}

		return upg;
	}

	/// <summary>
	/// xpBase is inclusive and xpNext exclusive. With ranges [0,100) and [100,250), xp 100 picks
	/// the second. xp past the last range keeps the last level.
	/// </summary>
	public playerLevelConfig GetPlayerLevelInfo( )
	{
		
		// Returns null when the list is empty or xp is below the first xpBase.
		int xp = playerProfile.xp;
		playerLevelConfig config = null;
		foreach (playerLevelConfig c in playerLevelConfigs)
		{
			if( xp >= c.xpBase && (xp < c.xpNext || c == playerLevelConfigs[playerLevelConfigs.Count - 1]) )
			{
				config = c;
				break;
			}
		}

		return config;
	}

	public LocalisationEntry GetLocalisationForID(string id)
	{
		LocalisationEntry localisation = new LocalisationEntry();
		// On a miss, the method returns a new entry initialised from a default-constructed data
		// holder rather than null.
		localisation = Resources.Load<LocalisationEntry>("LocalisationEntries/" + id);

		if ( localisation == null )
		{
			Debug.LogWarning("COULD NOT FIND LOCALISATION FOR : " + id);
			LocalisationEntryDataHolder currentLocal = new LocalisationEntryDataHolder();
			localisation = new LocalisationEntry();
			localisation.Init( currentLocal);
		}

		return localisation;
	}

	public BackendManager GetBackendManager()
	{
		return onlineServices;
	}

	public void RequestAchievementData(System.Action<List<AchievementData>> callback)
	{
		onlineServices.RequestAchievementData(callback);
	}



}
