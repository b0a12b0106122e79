/*
 * Presents an entity from its EntityModel. It runs its behaviour modules each frame, follows the
 * drop handle while the entity is held, and spawns effect prefabs on drop, on destruction and on
 * DoT ticks. Effects are looked up in PrefabMapping by id and by the entity's player slot, and
 * sounds are toggled through AudioSourcesMapping. The drop-zone helpers test or clamp a position
 * against the zones that admit the entity's slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable, so lists of these mappings can be filled in the Unity inspector.
/// </summary>
[Serializable]
public class AudioSourceMapping {
    public SoundId Id;
    public AudioSource AudioSource;
}

[Serializable]
public class PrefabMapping {
    public PrefabId Id;
    public GameObject Prefab;
	/// <summary>
	/// A mapping is used only for the slots listed here.
	/// </summary>
	public List<PlayerSlot> TargetPlayers;
	public bool OrientateWithBody;
}

public class EntityView : ModularBehaviour<EntityView> {
    private const string LOG_TAG = "EntityView";

    public EntityModel Model;
    public List<AudioSourceMapping> AudioSourcesMapping;
    public List<PrefabMapping> PrefabMapping;
    public Vector2 FormationPos = new Vector2();

    private PlayerSlot PlayerSlot {
        get { return Model.PlayerSlotBelongingTo; }
    }

    public void Initialize() {
        Setup();
        ConnectEvents();
    }

    private void ConnectEvents() {
        Model.OnEntityDropped += HandleEntityDropped;
        Model.OnDestroyed += HandleEntityDestroyed;
        Model.OnDoTTicked += HandleDoTTicked;
    }

    private void HandleDoTTicked(Damage ignoredDamage) {
       PlacePrefabAtEntitiesPosition(PrefabId.DoTEffect, true);
    }

    private void Setup() {
        SetupBehaviours(Model, this);
    }

    public void Start() {

    }

    public void Update() {
        UpdateView();
        UpdateBehaviours();
    }

    private void UpdateView() {
        // While the entity is held, it is moved every frame to the drop handle position plus its
        // formation offset.
        if (Model.CurrentActionState == EntityActionState.HeldByPlayer) {
            UpdateHeldPosition();
        }
    }

    private void HandleEntityDestroyed(Entity ourEntity) {
        ShowDeathAnimation();
        if(Model.RuinGO != null) {
            // The ruin is spawned at this view's own transform, separately from the death effect.
            Instantiate(Model.RuinGO, transform.position, transform.rotation);
        }
    }

    private void HandleEntityDropped() {
		ShowSpawnAnimation();
    }

    public void UpdateHeldPosition() {
        // using unit drop handle as link
        Model.OwnEntity.transform.position = InputHandler.Instance.UnitDropHandle.transform.position.ToVector2() + FormationPos;
    }

    /// <summary>
    /// Returns the nearest point over all zones that admit the entity's slot. A position inside a
    /// zone's bounds is returned as is; otherwise each zone's closest bounds point is compared by
    /// distance. Vector3.zero is returned when no zone admits the slot.
    /// </summary>
    private Vector3 GetClosestPosInAllowedDropZones(Vector3 pos) {
        List<DropZone> playerDropZones = Level.Instance.DropZones.FindAll(x => x.PlayersAllowedToDrop.Contains(Model.PlayerSlotBelongingTo));

        Vector3 closestPointInDropZones = Vector3.zero;
        float shortestDistance = Mathf.Infinity;

        for (int i = 0; i < playerDropZones.Count; i ++) {
            DropZone dropZone = playerDropZones[i];

            Vector3 point = dropZone.Collider.bounds.ClosestPoint(pos);

            if (dropZone.Collider.bounds.Contains(pos)) {
                point = pos;
            }

            Vector3 diff = point - pos;
            float distance = diff.magnitude;
            if (distance < shortestDistance) {
                closestPointInDropZones = point;
                shortestDistance = distance;
            }
        }

        return closestPointInDropZones;
    }

    private bool AllowedToDropPos(Vector3 pos) {
        List<DropZone> playerDropZones = Level.Instance.DropZones.FindAll(x => x.PlayersAllowedToDrop.Contains(Model.PlayerSlotBelongingTo));

        foreach (DropZone dropZone in playerDropZones) {
            Bounds bounds = dropZone.Collider.bounds;
            // The test uses the collider's axis-aligned bounds, not its exact shape.
            if (bounds.Contains(pos)) {
                return true;
            }
        }
        return false;
    }

    public void ShowDeathAnimation() {
        PlacePrefabAtEntitiesPosition(PrefabId.DeathEffect, true);
    }

	public void ShowSpawnAnimation() {
		PlacePrefabAtEntitiesPosition(PrefabId.SpawnEffect, true);
    }

	private void PlacePrefabAtEntitiesPosition(PrefabId prefabId, bool spawnOnBody = false) {
		Vector3 startPos = Model.OwnEntity.transform.position;
		// Effects spawn on Body when asked to and when Body exists; otherwise they spawn at the
		// entity root.
		if (spawnOnBody && Model.Body != null) {
			startPos = Model.Body.transform.position;
		}
		PlacePrefabAtPosition(prefabId, startPos);
    }

	private void PlacePrefabAtPosition(PrefabId prefabId, Vector3 pos) {
		List<PrefabMapping> prefabMapping = PrefabMapping.FindAll(x => x.Id == prefabId);
        if (prefabMapping == null || prefabMapping.Count <= 0) {
			Debug.LogWarning("EntityView: Couldn't find prefab-mapping for id: " + prefabId + " for entityId " + Model.OwnEntity.EntityId);
            return;
		}

		// The first mapping with this id whose TargetPlayers contains the slot is used; a missing
		// id or slot only logs a warning.
		PrefabMapping toUse = prefabMapping.Find(x => x.TargetPlayers.Contains(Model.PlayerSlotBelongingTo));
		if(toUse == null) {
			Debug.LogWarning("No mapping defined for id " + prefabId + " for player " + Model.PlayerSlotBelongingTo);
			return;
		}

		GameObject newEffectGO = Instantiate(toUse.Prefab);
		// Spawned effects have no parent, so they do not follow the entity or go away with it.
		newEffectGO.transform.parent = null;
		newEffectGO.transform.position = pos;

		if (toUse.OrientateWithBody) {
			// The prefab's own rotation is combined with the entity's rotation rather than
			// replaced by it.
			newEffectGO.transform.rotation *= Model.OwnEntity.transform.rotation;
		}
    }

    public void SetAudioActivation(SoundId audioId, bool newActivationState) {
        AudioSourceMapping audioMapping = AudioSourcesMapping.Find(x => x.Id == audioId);
        // Unknown sound ids are ignored.
        if (audioMapping == null) {
            return;
        }
        audioMapping.AudioSource.enabled = newActivationState;
    }

    public void SetFormationPos(Vector2 formationPos) {
        FormationPos = formationPos;
    }
}
