/*
 * Acts as the computer opponent for one player. SetupForPlayer picks a random mission for the
 * arena level and turns its colon-separated unit and level lists into a queue of cards with cost
 * and placement category. It deals four random cards into the hand, sets the player's hero id and
 * the opponent name, and collects tagged spawn spots. Player.UpdatePlayer calls UpdateAI each
 * frame. UpdateAI drops the hero unit when hero energy is full and none is on the field, and plays
 * a random affordable card whenever energy passes a randomly reset threshold.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// One card as the AI sees it: its id, the level to spawn it at, its energy cost and the placement
/// category parsed from the unit data.
/// </summary>
public class UnitAI 
{
    public string uniqueID;
    public int level;
    public int cost;
    public UnitInfo info;
}

public class RandomAI
{
    public PlayerSlot PlayerSlotToControl;

    private Player Player;

    public bool Valid
    {
        get;
        set;
    }

    public bool Enabled
    {
        get;
        set;
    }

    int cardPicked;
    /// <summary>
    /// Energy that must be exceeded before the next play attempt; it starts at 9 and is reset to a
    /// value from 1 to 9 after each play.
    /// </summary>
    int nextCardAt = 9;
    int lastCardPicked = 99;
    public bool IsLongMap = false;

    string[] cardIds;
    int[] cardLevels;
    Vector3[] defencePositions;
    Vector3[] attackPositions;
    Vector3[] normalPositions;
    public int arenaLevel = 1;

    private int cardsInHandAmount = 4; // Amount of cards a usual player has in his hand
    private List<UnitAI> cardsInHand = new List<UnitAI>();
    /// <summary>
    /// Cards not in hand. Played cards go to its end and the hand refills from its front, so hand
    /// and queue together always hold the same cards.
    /// </summary>
    private List<UnitAI> cardsInQueue = new List<UnitAI>();

    /// <summary>
    /// Order matters: the arena level is read before missions are filtered by it, and the queue is
    /// built before the start hand draws from it. The hero id set here is used by the SetupHero
    /// call that follows in Player.Setup.
    /// </summary>
    public void SetupForPlayer(Player player)
    {
        arenaLevel = GlobalAppData.instance.getArenaLevel();
        this.Player = player;
        this.Player.PlayerLevel = arenaLevel;
        PlayerSlotToControl = player.Slot;
        Enabled = true;
        getCardsFromMissionData(); // from arena level of player
        getStartHand();
        IsLongMap = SceneManagerHelper.ActiveSceneName.StartsWith("OneVsOneLongMatch");
        generateSpawnSpots();
    }

    /// <summary>
    /// Copies the positions of all objects tagged as defence, attack or normal spots; any category
    /// may end up empty.
    /// </summary>
    private void generateSpawnSpots()
    {
        GameObject[] defendingSpots = GameObject.FindGameObjectsWithTag("DefenceSpot");

        defencePositions = new Vector3[defendingSpots.Length];    //array of positions of defence spots

        for (int i = 0; i < defendingSpots.Length; i++)
        {
            defencePositions[i] = defendingSpots[i].transform.position;
        }

        GameObject[] attackingSpots = GameObject.FindGameObjectsWithTag("AttackSpot");

        attackPositions = new Vector3[attackingSpots.Length];	//array of positions of attack spots

        for (int i = 0; i < attackingSpots.Length; i++)
        {
            attackPositions[i] = attackingSpots[i].transform.position;
        }

        GameObject[] normalSpots = GameObject.FindGameObjectsWithTag("NormalSpot");

        normalPositions = new Vector3[normalSpots.Length];	//array of positions of normal spots

        for (int i = 0; i < normalSpots.Length; i++)
        {
            normalPositions[i] = normalSpots[i].transform.position;
        }
    }

    void getCardsFromMissionData()
    {
        List<missionData> list = new List<missionData>();
        foreach (missionData m in GlobalAppData.instance.missionData)
        {
            if (m.arena == arenaLevel) list.Add(m);
        }
        // With an int upper bound Range never returns Count; if no mission matches this arena the
        // list is empty and indexing it throws.
        missionData data = list[UnityEngine.Random.Range(0, list.Count)];
        cardIds = data.unitData.Split(':');
        string[] levelTexts = data.unitLevel.Split(':');
        cardLevels = new int[levelTexts.Length];
        for (int i = 0; i < levelTexts.Length; i++)
        {
            // An entry that fails to parse leaves level 0. Each card id at index i takes the level
            // at index i, so the level list needs at least as many entries.
            int.TryParse(levelTexts[i], out cardLevels[i]);
        }
        this.Player.HeroId = data.commander;
        for (int i = 0; i < cardIds.Length; i++)
        {
            UnitAI unit = new UnitAI();
            unit.uniqueID = cardIds[i];
            unit.level = cardLevels[i];
            unitData tempUnitData = GlobalAppData.instance.unitsDictionary[cardIds[i]];
            unit.cost = tempUnitData.cost;
            // Enum.Parse throws when the unit's AIInfo text is not a UnitInfo name.
            unit.info = (UnitInfo)System.Enum.Parse(typeof(UnitInfo), tempUnitData.AIInfo);
            cardsInQueue.Add(unit);
        }
        GameManager.Instance.OpponentPlayerUserName = data.enemyName;
    }

    void getStartHand()
    {
        for (int i = 0; i < cardsInHandAmount; i++)
        {
            // Draws without replacement from the queue; fewer than four queued cards makes a draw
            // index into an empty list and throw.
            int randomInt = UnityEngine.Random.Range(0, cardsInQueue.Count);
            cardsInHand.Add(cardsInQueue[randomInt]);
            cardsInQueue.RemoveAt(randomInt);
        }
    }

    void PickRandomCommander()
    {
        // The int Range excludes 3, so index is 0, 1 or 2 and the default branch is only a
        // fallback.
        int index = UnityEngine.Random.Range(0, 3);
        switch (index)
        {
            case 0:
                this.Player.HeroId = "cd_0_001";
                break;
            case 1:
                this.Player.HeroId = "cd_0_002";
                break;
            case 2:
                this.Player.HeroId = "cd_0_003";
                break;
            default:
                this.Player.HeroId = "cd_0_001";
                break;

        }
    }

    public void UpdateAI()
    {
        if (this.Player == null || !Enabled) return;

        // Player's fill-up methods clamp hero energy to 100, so this fires once it is full; the
        // unit for the mechanic's current stage is placed by its own category at level 1.
        if (this.Player.HeroEnergy >= 100 && !this.Player.HasHeroUnitOnField)
        {
            var unitData = GlobalAppData.instance.unitsDictionary[Player.HeroMechanic.HeroUnitForCurrentStage];
            var unitInfo = (UnitInfo)System.Enum.Parse(typeof(UnitInfo), unitData.AIInfo);
            Level.Instance.AddEntitiesForPlayerAtPos(Player.HeroMechanic.HeroUnitForCurrentStage, PlayerSlotToControl, getCardPos(unitInfo), 1);

        }
        // Strictly greater, so with the initial threshold of 9 the first attempt needs more than 9
        // energy.
        if(Player.CurrentEnergyPoints > nextCardAt)
        {
            tryToPlayCard();
        }
    }

    Vector2 getCardPos(UnitInfo info)
    {
        Vector3 pos = getPos(info);
        Vector2 cardPos = pos.ToVector2();
        return cardPos;
    }

    void tryToPlayCard()
    {
        // if current energy is higher than a random int between 1 and 9
        // try to play a card
        // check all cards in hand
        // might be too expensive
        List<UnitAI> cardsAvailable = new List<UnitAI>();
        foreach (UnitAI unit in cardsInHand)
        {
            if (unit.cost <= Player.CurrentEnergyPoints)
            {
                cardsAvailable.Add(unit);
            }
        }
        // A random affordable card is played; it goes to the back of the queue and the queue's
        // front card joins the hand, keeping four in hand. The next threshold is Range(1, 10),
        // i.e. 1 to 9. When nothing is affordable the threshold rises by one, so the next attempt
        // waits for more energy.
        if (cardsAvailable.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, cardsAvailable.Count);
            UnitAI unit = cardsAvailable[index];
            cardsInQueue.Add(cardsAvailable[index]);
            cardsInHand.Remove(unit);
            cardsInHand.Add(cardsInQueue[0]);
            cardsInQueue.RemoveAt(0);
            playCard(unit);
            nextCardAt = UnityEngine.Random.Range(1, 10);
        }
        else
        {
            // do something to make sure, the bot doesnt brick itself with
            // waiting for buildings to become affordable
            nextCardAt++;
        }
    }


    void playCard(UnitAI unit){
        Level.Instance.AddEntitiesForPlayerAtPos(unit.uniqueID, PlayerSlotToControl, getCardPos(unit.info), unit.level);
    }




    /// <summary>
    /// Spawns the single listed unit at level 1 at a random position, ignoring the tagged spots.
    /// </summary>
    public void SpawnRandomUnit()
    {
        string[] testUnits = {
					"ud_2_01"
        }; //Hero not included

		int rand = UnityEngine.Random.Range(0, testUnits.Length);
        string unitId = testUnits[rand];
        Vector3 spawnPos = CreateRandomSpawnPos();
        Vector2 spawnPos2D = spawnPos.ToVector2();

        Level.Instance.AddEntitiesForPlayerAtPos(unitId, PlayerSlotToControl, spawnPos2D, 1);
    } 

    /// <summary>
    /// Without any attack spot it always returns a random position. Tank and Attacking share attack
    /// spots, Passive and Spawning use defence spots, and Normal uses normal spots. An unmatched
    /// category, or a chosen spot exactly at the origin, falls back to a random position. Defence
    /// and normal spots are indexed without an emptiness check.
    /// </summary>
    Vector3 getPos(UnitInfo info)
    {
        Vector3 pos = Vector3.zero;
        if(attackPositions.Length == 0)
        {
            return CreateRandomSpawnPos();
        }
        if (info == UnitInfo.Attacking || info == UnitInfo.Tank)
        {
            pos = attackPositions[UnityEngine.Random.Range(0, attackPositions.Length)];
    }
        if (info == UnitInfo.Passive || info == UnitInfo.Spawning)
        {
            pos = defencePositions[UnityEngine.Random.Range(0, defencePositions.Length)];
        }

        if(info == UnitInfo.Normal)
        {
            pos = normalPositions[UnityEngine.Random.Range(0, normalPositions.Length)];
        }

        if(pos == Vector3.zero)
        {
            pos = CreateRandomSpawnPos();
        }

        return pos;
    }

	/// <summary>
	/// Picks x within ±6 and y from 2 to 13, or ±8 and 13 to 25 on the long map, at a fixed z of
	/// 0.1.
	/// </summary>
	private Vector3 CreateRandomSpawnPos()
	{
		float borderX = 6f;
		float minY = 2f;
		float maxY = 13f;

		if (IsLongMap)
		{
			borderX = 8f;
			minY = 13f;
			maxY = 25f;
		}

		var randomX = UnityEngine.Random.Range(borderX * -1, borderX);
		var randomY = UnityEngine.Random.Range(minY, maxY);
		var value = new Vector3();
		value.x = randomX;
		value.y = randomY;
		value.z = 0.1f;
		return value;
	}
}
