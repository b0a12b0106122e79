/*
 * Drives an entity from its EntityModel. Initialize sets up the behaviour modules, picks ghost or
 * player-slot materials and subscribes to damage-over-time ticks. Each Unity Update runs the
 * controller step before the behaviour updates, and incoming damage is passed straight to the
 * model.
 */
using TrueSync;
using UnityEngine;

public class EntityController : ModularBehaviour<EntityController> {

    private const string LOG_TAG = "EntityController";

    [SerializeField]
    public EntityModel Model;

    protected bool isDead {
        get {
            return Model.IsDestroyed;
        }
    }

    public virtual void Initialize() {
        Setup();
        ConnectEvents();
    }

    protected virtual void Setup() {
        SetupBehaviours(Model, this);
        UpdateMaterial();
        // Ghosts get their shadow hidden; a null Shadow is skipped.
        if (Model.IsGhost && Model.Shadow != null) {
            Model.Shadow.SetActive(false);
        }
    }

    private void UpdateMaterial() {
        if (Model.IsGhost) {
            Model.SetupMaterialForTargetSlot(MaterialTarget.Ghost);
        } else {
            Model.SetupMaterialForCurrentPlayerSlot();
        }
    }

    protected virtual void ConnectEvents() {
        // Each DoT tick from the model goes back through ReceiveDamage, the same path a direct hit
        // takes.
        Model.OnDoTTicked += HandleDoT;
    }

    private void HandleDoT(Damage damage) {
        ReceiveDamage(damage);
    }

    protected virtual void DisconnectEvents() {

    }

    public void Update() {
        UpdateController();
        UpdateBehaviours();
    }

    public virtual void UpdateController() {

    }

    public void ReceiveDamage(Damage damage) {
        Model.ApplyDamage(damage);
    }

    private void Kill() {
        Model.Kill();
    }

    public void Destroy() {
    }
}
