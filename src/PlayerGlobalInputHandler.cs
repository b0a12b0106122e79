/*
 * Carries a player's unit-spawn request through TrueSync's synced input instead of spawning
 * directly. SetupNewUnitForPlayer stores a pending request, OnSyncedInput writes it into the input
 * and clears the pending flag, and OnSyncedUpdate reads the input back and asks the level to spawn
 * the unit for this handler's slot. On start the handler picks its player slot and registers
 * itself with the level when one exists.
 */
using Photon;
using TrueSync;
using UnityEngine;

public class PlayerGlobalInputHandler : TrueSyncBehaviour
{
    public string PlayerName;
    public PlayerSlot PlayerSlot;

    public int UnitWillBeSpawned;
    public string UnitSpawnId;
    public TSVector2 UnitSpawnPos;
    public bool AlreadySyncedSpawn;
    private int UnitLevel;
    public bool IsSyncing;

    public override void OnSyncedStart()
    {
        if (GameManager.IsSinglePlayer)
        {
            PlayerSlot = PlayerSlot.Player1;
        }
        else
        {
            PlayerName = owner.Name;

            // An owner whose name matches the local Photon player takes the local faction; any
            // other owner gets the enemy slot of that faction.
            bool isLocalPlayer = owner.Name == PhotonNetwork.player.name;

            if (isLocalPlayer)
            {
                PlayerSlot = GameManager.Instance.PlayerFaction;
            }
            else
            {
                PlayerSlot = Player.GetEnemySlotForSlot(GameManager.Instance.PlayerFaction);
            }
        }

        if (Level.Instance != null)
        {
            Level.Instance.RegisterPlayerInputHandler(this);
        }
    }

    public void SetupNewUnitForPlayer(string entityId, Vector2 pos, int level)
    {
        UnitWillBeSpawned = 1;
        UnitSpawnId = entityId;
        UnitSpawnPos = new TSVector2(pos.x, pos.y);
        UnitLevel = level ;
        IsSyncing = true;
    }

    public override void OnSyncedInput()
    {
        
        TrueSyncInput.SetTSVector(TrueSyncInputMapping.CREATE_UNIT_POS_KEY, new TSVector ( UnitSpawnPos.x, UnitSpawnPos.y, 0));
        TrueSyncInput.SetInt(TrueSyncInputMapping.CREATE_UNIT_INPUT_KEY, UnitWillBeSpawned);
        TrueSyncInput.SetString(TrueSyncInputMapping.CREATE_UNIT_INPUT_KEY, UnitSpawnId);
        TrueSyncInput.SetInt(TrueSyncInputMapping.CREATE_UNIT_LEVEL_KEY, UnitLevel);

        // Cleared after writing, so a request goes out in one input frame only.
        UnitWillBeSpawned = 0;
    }

    public override void OnSyncedUpdate()
    {
        var unitCreationState = TrueSyncInput.GetInt(TrueSyncInputMapping.CREATE_UNIT_INPUT_KEY);

        if (unitCreationState == 1)
        {

            // AlreadySyncedSpawn stays true while the flag reads 1 and is cleared when it reads 0,
            // so a run of consecutive frames with the flag set spawns the unit just once.
            if (!AlreadySyncedSpawn)
            {

                var posTS = TrueSyncInput.GetTSVector(TrueSyncInputMapping.CREATE_UNIT_POS_KEY);
                var posTSV2 = new TSVector2(posTS.x, posTS.y);

                var id = TrueSyncInput.GetString(TrueSyncInputMapping.CREATE_UNIT_INPUT_KEY);
                var level = TrueSyncInput.GetInt(TrueSyncInputMapping.CREATE_UNIT_LEVEL_KEY);

                Level.Instance.AddEntitiesForPlayerAtPos(id, PlayerSlot, posTSV2.ToVector(),level);

                IsSyncing = false;

                AlreadySyncedSpawn = true;
            }
        }
        else
        {
            AlreadySyncedSpawn = false;
        }
    }
}
