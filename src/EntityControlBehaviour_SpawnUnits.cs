/*
 * Spawns units of the configured id and level at a set position. This happens once when the entity
 * is deployed, and again on each stat-mod tick named SpawnUnit while the behaviour is enabled. In
 * multiplayer, only the client whose faction owns the entity requests the spawn, through its local
 * input handler. Offline, the level adds the unit directly, or the integration test spawner does
 * when no level exists.
 */
using UnityEngine;

public class EntityControlBehaviour_SpawnUnits : EntityBehaviourBase<EntityController>
{
    [SerializeField]
    private Transform spawnUnitPosition;

    protected override void SetBehaviourId()
    {
        BehaviourId = "SpawnUnits";
    }

    public override void Setup(EntityModel model, EntityController behaviourHandler)
    {
        base.Setup(model, behaviourHandler);
        Model.OnStatModSystemTick += HandleTick;
    }

    private void HandleTick(string statName, float statValue)
    {
        if (!IsEnabled)
        {
            return;
        }
        // Ticks for other stat names are ignored, and the stat value plays no part.
        if(statName == "SpawnUnit")
        {
            SpawnUnit();
        }
    }

    private void SpawnUnit()
    {
        int level = GetSpawnUnitLevel();
        if (GameManager.IsMultiplayer)
        {
            // Only the owning client sends the request; other clients skip it.
            if(Model.PlayerSlotBelongingTo == GameManager.Instance.PlayerFaction)
            {
                Level.Instance.LocalPlayerInputHandler.SetupNewUnitForPlayer(Model.EntityConfig.SpawnUnitId, spawnUnitPosition.position.ToVector2(), level);
            }
        }
        else
        {
            Vector2 spawnPos =  new Vector2(spawnUnitPosition.position.x, spawnUnitPosition.position.y);
            if (Level.Instance == null)
            {
                // The test spawner takes no level argument, so the configured level is not passed
                // on in this case.
                EntityIntegrationTest.Instance.SpawnUnit(Model.EntityConfig.SpawnUnitId, Model.PlayerSlotBelongingTo, spawnPos);
            }
            else
            {
                Level.Instance.AddEntitiesForPlayerAtPos(Model.EntityConfig.SpawnUnitId, Model.PlayerSlotBelongingTo, spawnPos, level);
            }
        }
        
    }

    private int GetSpawnUnitLevel()
    {
        return Model.EntityConfig.SpawnLevel;
    }

    protected override void HandleEntityDeployed()
    {
        // The deploy spawn ignores IsEnabled, unlike tick spawns.
        SpawnUnit();
    }

    public override void UpdateBehaviour()
    {

    }

    protected override void OnDestroyBehaviour()
    {

    }
}
