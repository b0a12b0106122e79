/*
 * Fires projectiles from a spell entity once it is dropped. StartingPositionType picks where each
 * projectile starts and aims: the player base, per-index relative transforms, random transforms,
 * or up to three of the healthiest enemies in range. Shots are spread over coroutines using
 * per-index delays. Single-shot spells count hits and remove the entity a set time after the last
 * expected one. Lifetime spells fire a new volley at each stopwatch interval and remove the entity
 * when the lifetime ends; Setup must run first, as it creates the list and stopwatch.
 */
using System.Collections;
using System.Collections.Generic;
using Warzone.System;
using UnityEngine;
using TrueSync;

public class EntityControlBehaviour_ShootProjectile : EntityBehaviourBase<EntityController>
{

    public StartingPositionType StartingPositionType;
    public DamamgeDistributionType DistributionType;
    public EffectLength EffectLength;

    public GameObject ProjectilePrefab;

    public GameObject DamageAreaIndicator;
    public GameObject AfterCastDamageIndicator;
    public List<Transform> RelativeStartingTransforms;
    /// <summary>
    /// The number of target transforms sets the volley size for all types except RandomPosition.
    /// SpawnDelays, and RelativeStartingTransforms for RelativePosition, need at least this many
    /// entries.
    /// </summary>
    private int ProjectileTotalAmount
    {
        get
        {
            return RelativeTargetPositions.Count;
        }
    }
    public List<Transform> RelativeTargetPositions;
    public List<float> SpawnDelays;
    public float WaitAfterLastMissileBeforeDestroy;
    /// <summary>
    /// Filled on drop for StrongestTargetsPos, and index i of each volley aims at entry i.
    /// </summary>
    public List<Entity> StrongestEntititesInArea;

    private List<GameObject> Projectiles;
    /// <summary>
    /// Counts finished projectiles toward the removal threshold for single-shot spells; only Setup
    /// resets it.
    /// </summary>
    private int ProjectilesDestroyedAmount;

    private Stopwatch LifeTimeWatch;
    /// <summary>
    /// Keeps UpdateBehaviour from advancing the lifetime stopwatch before the drop.
    /// </summary>
    private bool IsDropped;

    protected override void SetBehaviourId()
    {
        BehaviourId = "ShootProjectile";
    }

    public override void Setup(EntityModel model, EntityController controller)
    {
        base.Setup(model, controller);
        ProjectilesDestroyedAmount = 0;
        Projectiles = new List<GameObject>();
        LifeTimeWatch = new Stopwatch();
        SetupIndicators();
    }

    private void SetupIndicators()
    {
        float range = Model.EntityConfig.SpellConfig.AttackRange.AsFloat();
        // Indicators are scaled uniformly by the attack range.
        DamageAreaIndicator.transform.localScale = new Vector3(range, range, range);

        if(AfterCastDamageIndicator != null)
        {
            // The after-cast indicator is optional and hidden until the drop swaps it in.
            AfterCastDamageIndicator.gameObject.SetActive(false);
            AfterCastDamageIndicator.transform.localScale = new Vector3(range, range, range);
        }
    }

    private void HandleLifeTimeOver()
    {
        // Unsubscribes before removal so the watch fires no further volleys.
        LifeTimeWatch.OnIntervalReached -= HandleAttackIntervalReached;
        LifeTimeWatch.OnTimeIsUp -= HandleLifeTimeOver;
        Model.Remove();
    }

    private void FindStrongestEnemyEntities()
    {
        List<Entity> possibleTargets = new List<Entity>();
        // Casts a circle of attack-range radius around the entity and gathers every hit collider
        // carrying an Entity.
        RaycastHit2D[] raycastHits = Physics2D.CircleCastAll(Model.OwnEntity.transform.position, Model.EntityConfig.SpellConfig.AttackRange.AsFloat(),Vector3.forward);

        foreach (RaycastHit2D hit in raycastHits)
        {
            Entity hitEntity = hit.collider.gameObject.GetComponent<Entity>();
            if (hitEntity != null)
            {
                bool isEnemy = hitEntity.Model.PlayerSlotBelongingTo != Model.PlayerSlotBelongingTo;
                // The Contains check prevents duplicates when one entity is hit through several
                // colliders.
                if (isEnemy && hitEntity.Model.CurrentActionState != EntityActionState.HeldByPlayer && !possibleTargets.Contains(hitEntity))
                {
                    possibleTargets.Add(hitEntity);
                }
            }
        }

        // Returns 1 when y is healthier, so the list is sorted by health in descending order. For
        // example, healths 10, 40, 25 become 40, 25, 10.
        possibleTargets.Sort(delegate (Entity x, Entity y)
        {
            var diff = y.Model.CurrentHealth - x.Model.CurrentHealth;
            if(diff > 0)
            {
                return 1;
            }
            if (diff < 0)
            {
                return -1;
            }
            return 0;
        });

        // Caps the selection at three, and takes fewer when fewer enemies were found.
        int amountOfStrongestEntities = 3;
        if(possibleTargets.Count < 3)
        {
            amountOfStrongestEntities = possibleTargets.Count;
        }
        StrongestEntititesInArea = new List<Entity>();
         
        for(int i =0; i < amountOfStrongestEntities; i++)
        {
            StrongestEntititesInArea.Add(possibleTargets[i]);
        }
    }

    private Vector2 GetPlayerBaseStartingPos()
    {
        // PlayerConfigs is indexed by the slot enum's numeric value, and the start is the location
        // registered with Id "Base".
        PlayerConfig playerConfig = Level.Instance.PlayerConfigs[(int)Model.PlayerSlotBelongingTo];
        Vector2 startingPos = playerConfig.BaseBuildingPositions.Find((x) => x.Id == "Base").Location.position;
        return startingPos;
    }


    protected override void HandleEntityDropped()
    {
        // When no enemies are in range, the entity is removed. StartShooting still runs, but each
        // projectile returns early for lack of a target.
        if(this.StartingPositionType == StartingPositionType.StrongestTargetsPos)
        {
            FindStrongestEnemyEntities();
            if(StrongestEntititesInArea.Count == 0)
            {
                Model.Remove();
            }
        }
        else if (this.EffectLength == EffectLength.LifeTimeLength)
        {
            // Only non-strongest types reach here. The stopwatch gets the total lifetime and the
            // attack interval, and each interval fires another volley.
            LifeTimeWatch.StartWithIntervals(Model.EntityConfig.LifeTime.AsFloat(), Model.EntityConfig.SpellConfig.AttackSpeed.AsFloat());
            LifeTimeWatch.OnIntervalReached += HandleAttackIntervalReached;
            LifeTimeWatch.OnTimeIsUp += HandleLifeTimeOver;
        }

        // The first volley fires immediately on drop, before any interval elapses.
        StartShooting();
        SwitchDamageAreadIndicator();
        IsDropped = true;
    }

    private void SwitchDamageAreadIndicator()
    {
        if(AfterCastDamageIndicator != null)
        {
            DamageAreaIndicator.SetActive(false);
            AfterCastDamageIndicator.SetActive(true);
        }
    }

    private void HandleAttackIntervalReached()
    {
        StartShooting();
    }

    private void StartShooting()
    {
        int missileToCreateAmount;
        if(this.StartingPositionType == StartingPositionType.RandomPosition)
        {
            // Random spells fire one projectile per volley, always using index 0 for its delay and
            // damage rule.
            missileToCreateAmount = 1; //just one Missile
        }
        else
        {
            missileToCreateAmount = ProjectileTotalAmount; // one for each tranform
        }

        for(int i = 0; i < missileToCreateAmount; i++)
        {
            StartCoroutine(Co_ShootProjectileWithDelay(i));
        }
    }

    //Shot missiles with a delay
    IEnumerator Co_ShootProjectileWithDelay(int index)
    {
        // Each projectile waits its own delay, so index i needs a SpawnDelays entry.
        yield return new WaitForSeconds(SpawnDelays[index]);
        ShootProjectile(index);
    }

    private void ShootProjectile(int index)
    {
        
        Vector2 targetPos = Vector2.zero;
        Vector3 startPos = Vector3.zero;
        Quaternion startRot = Quaternion.identity;
        GameObject projectile = null;

        switch(this.StartingPositionType)
        {
            case StartingPositionType.PlayerBase :
                Vector2 startingPos = GetPlayerBaseStartingPos();
                startPos = new Vector3(startingPos.x, startingPos.y, 0);
                targetPos = RelativeTargetPositions[index].position.ToVector2();
                break;

            case StartingPositionType.RelativePosition:
                Transform tranStart = RelativeStartingTransforms[index];
                startPos = tranStart.position;
                startRot = tranStart.rotation;
                targetPos = RelativeTargetPositions[index].position.ToVector2();
                break;

            case StartingPositionType.StrongestTargetsPos:
                // Indices beyond the found targets are skipped without counting as done, which is
                // why HandleTargetHit compares against the smaller count.
                if (StrongestEntititesInArea.Count <= index)
                {
                    return;
                }
                // A target destroyed during the delay reads as null; it counts as a finished
                // projectile so removal can still be reached.
                if(StrongestEntititesInArea[index] == null)
                {
                    HandleTargetHit();
                    return;
                }
                // No start position is needed, because CreateProjectile spawns this type on the
                // target.
                targetPos = StrongestEntititesInArea[index].transform.position;
                break;

            case StartingPositionType.RandomPosition:
                Transform startingTransform = GetRandomTransFromList(RelativeStartingTransforms);
                startPos = startingTransform.position;
                startRot = startingTransform.rotation;

                Transform targetTransform = GetRandomTransFromList(RelativeTargetPositions);
                targetPos = targetTransform.position.ToVector2();
                break;
        }

        // Player2 projectiles are rotated 180° about z, so they face the opposite way.
        if (Model.PlayerSlotBelongingTo == PlayerSlot.Player2)
        {
            startRot *= Quaternion.Euler(0, 0, 180);
        }

        projectile = CreateProjectile(startPos, targetPos, startRot);
        SetupProjectile(projectile, targetPos, index);
        Projectiles.Add(projectile);
        
    }

    private Transform GetRandomTransFromList(List<Transform> possibleTransforms)
    {
        // The int overload of Random.Range excludes the maximum, so any index from 0 to Count-1
        // can be chosen.
        int randomIndex = Random.Range(0, possibleTransforms.Count);
        return possibleTransforms[randomIndex];
    }

    //send projectile the the given information and handle hit
    private void SetupProjectile(GameObject projectile, Vector2 targetPos, int index)
    {
        // With OnlyFirst, every projectile after index 0 carries zero unit damage and zero base
        // damage.
        DamageDefinition damageDefinition = Model.EntityConfig.SpellConfig.DamageDefinition;
        //only damage the first projectile
        if(DistributionType == DamamgeDistributionType.OnlyFirst && index != 0)
        {
            damageDefinition.DamageValue = 0;
            damageDefinition.PlayerBaseDamage = 0;
        }

        ProjectileBase projectileBase = projectile.GetComponent<ProjectileBase>();
        if (this.StartingPositionType == StartingPositionType.StrongestTargetsPos)
        {
            // This type needs a prefab whose ProjectileBase is a DelayedDirektStrike; it is set up
            // against the entity itself rather than a point.
            DelayedDirektStrike strikeProj = projectileBase as DelayedDirektStrike;
            strikeProj.Setup(StrongestEntititesInArea[index], Model.PlayerSlotBelongingTo, damageDefinition);
        }
        else
        {
            var enemySlot = Player.GetEnemySlotForSlot(Model.PlayerSlotBelongingTo);
            // Point-targeted projectiles are told both the owner's slot and the enemy slot.
            projectileBase.Setup(targetPos, Model.PlayerSlotBelongingTo, enemySlot, damageDefinition);
        }
        // Every projectile reports its hit here, feeding the single-shot removal count.
        projectileBase.OnHitTarget += HandleTargetHit;
    }

    //create a missile
    private GameObject CreateProjectile(Vector3 startingPos, Vector2 targetPos, Quaternion startingRot)
    {
        GameObject proj = null;
        if (this.StartingPositionType == StartingPositionType.StrongestTargetsPos)
        {
            // Strike projectiles appear directly at the target position instead of travelling from
            // a start.
            proj = Instantiate(ProjectilePrefab, targetPos, startingRot);
        }
        else
        {
            proj = Instantiate(ProjectilePrefab, startingPos, startingRot);
        }
        return proj;
    }

    /* Check if missiles are done with their job and the time has come to self desruct
      lifetime length should end after the entity has been alive for the given time
    */
    private void HandleTargetHit()
    {        
        // Only single-shot spells end through hits; lifetime spells end through the watch.
        if(this.EffectLength == EffectLength.SingleShot)
        {
            // Lifetime spells ignore hits here and end only through the watch.
            ProjectilesDestroyedAmount++;
            if (this.StartingPositionType == StartingPositionType.StrongestTargetsPos)
            {
                // For strongest targets, one projectile is due per target found, up to the target
                // transforms; one skipped for a dead target counts as done.
                if (ProjectilesDestroyedAmount == Mathf.Min(StrongestEntititesInArea.Count, ProjectileTotalAmount))
                {
                    // For example, two enemies found and three target transforms means removal
                    // waits for two finished projectiles.
                    StartCoroutine(Co_WaitBeforeDestroy());
                }
            }
            else
            {
                // For example, three target transforms means removal is scheduled on the third
                // hit.
                if (ProjectilesDestroyedAmount == ProjectileTotalAmount)
                {
                    StartCoroutine(Co_WaitBeforeDestroy());
                }
           }

        }
    }


    private IEnumerator Co_WaitBeforeDestroy()
    {
        // Grace period so the last projectile's effect can play out before the entity goes.
        yield return new WaitForSeconds(WaitAfterLastMissileBeforeDestroy);
        Model.Remove();

    }

    public override void UpdateBehaviour()
    {
        if (!IsEnabled)
        {
            return;
        }
        if(Model.CurrentActionState == EntityActionState.HeldByPlayer)
        {
            return;
        }

        if (!IsDropped)
        {
            return;
        }
        // The stopwatch only advances here, so intervals and lifetime run only while the behaviour
        // is enabled, dropped and not held.
        if (this.EffectLength == EffectLength.LifeTimeLength)
        {
            LifeTimeWatch.UpdateTime();
        }
    }

    protected override void HandleEntityDeployed()
    {
        // Do nothing
    }
}
