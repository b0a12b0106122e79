/*
 * Once the entity is dropped, gives its owning player one energy point every EnergyGenerationSpeed
 * seconds of frame time.
 */
using UnityEngine;

public class EntityControlBehaviour_CreateEnergy : EntityBehaviourBase<EntityController>
{
    private Player TargetPlayer;
    private float TimeSinceLastEngeryGenerated = 0f;
    private float EnergyGenerationSpeed = 0.5f;
    private bool GenerateEnergy = false;

    protected override void SetBehaviourId()
    {
        BehaviourId = "CreateEnergy";
    }

    public override void Setup(EntityModel model, EntityController controller)
    {
        base.Setup(model, controller);

        if (Model.PlayerSlotBelongingTo != PlayerSlot.Neutral)
        {
            TargetPlayer = Level.Instance.GetPlayerForSlot(Model.PlayerSlotBelongingTo);
        }
        else
        {
            Debug.LogError("CreateEnegery: Behaviour not allowed on neutral entity!");
        }
    }

    public override void UpdateBehaviour()
    {
        if(GenerateEnergy == false)
        {
            return;
        }

        TimeSinceLastEngeryGenerated += Time.deltaTime;
        if(TimeSinceLastEngeryGenerated >= EnergyGenerationSpeed)
        {
            // Subtracting keeps the overshoot: frames of 0.3 s reach 0.6, give one point and carry
            // 0.1 into the next interval; at most one point is given per frame.
            TimeSinceLastEngeryGenerated -= EnergyGenerationSpeed;

            GiveEnergyToPlayer();
        }
    }

    private void GiveEnergyToPlayer()
    {
        TargetPlayer.AdjustEnergyPoints(1);
    }

    protected override void OnDestroyBehaviour()
    {
        
    }

    protected override void HandleEntityDropped()
    {
        TimeSinceLastEngeryGenerated = 0f;
        // Each drop restarts the timer from zero.
        GenerateEnergy = true;
    }

    protected override void HandleEntityDeployed()
    {
       
    }
}
