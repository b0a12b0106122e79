/*
 * Base for entity behaviours driven by a handler of type T. Setup stores the model and handler and
 * subscribes the overridable hooks to model events, and OnDestroy unsubscribes them before calling
 * OnDestroyBehaviour. SetEnabled switches IsEnabled, notifies listeners and calls the matching
 * hook.
 */
using UnityEngine;
using System;

public abstract class EntityBehaviourBase<T> : MonoBehaviour, IEntityBehaviour<T> where T : MonoBehaviour
{
	public event Action<bool> OnIsEnabledChanged = delegate { };

	public string BehaviourId { get; protected set; }
	protected EntityModel Model;

	protected T BehaviourHandler;
	/// <summary>
	/// These casts return null when T is not the matching type.
	/// </summary>
	protected EntityController HandlerAsController { get { return BehaviourHandler as EntityController; } }
	protected EntityView HandlerAsView { get { return BehaviourHandler as EntityView; } }
	public bool IsEnabled { get; private set; }

	public virtual void Setup(EntityModel model, T behaviourHandler)
	{
		SetBehaviourId();
		Model = model;
		Model.OnEntityDropped += HandleEntityDropped;
		Model.OnDeployFinished += HandleEntityDeployed;
		Model.OnStartMoving += HandleStartMoving;
		Model.OnStopMoving += HandleStopMoving;
		Model.OnDestroyed += HandleUnitDesroyed;

		BehaviourHandler = behaviourHandler;
	}

	protected abstract void SetBehaviourId();
	
	public abstract void UpdateBehaviour();

	protected virtual void HandleStartMoving() { }

	protected virtual void HandleStopMoving() { }

	protected virtual void HandleUnitDesroyed(Entity destroyedEntity) { }

	protected virtual void HandleEntityDeployed() { }

	protected virtual void HandleEntityDropped() { }

	protected virtual void OnDestroyBehaviour() { }

	public virtual void SetEnabled(bool newEnabledState)
	{
		// Repeated calls with the same state do nothing. Since IsEnabled starts false, an initial
		// SetEnabled(false) raises no event.
		if (IsEnabled == newEnabledState)
		{
			return;
		}
		IsEnabled = newEnabledState;
		// Listeners are notified before BehaviourEnabled or BehaviourDisabled runs.
		OnIsEnabledChanged(newEnabledState);
		if (IsEnabled == false)
		{
			BehaviourDisabled();
		}
		else if (IsEnabled == true)
		{
			BehaviourEnabled();
		}
	}

	protected virtual void BehaviourEnabled() { }

	protected virtual void BehaviourDisabled() { }

	public void OnDestroy()
	{
		// Reads Model, which only Setup assigns.
		Model.OnEntityDropped -= HandleEntityDropped;
		Model.OnDeployFinished -= HandleEntityDeployed;
		Model.OnStartMoving -= HandleStartMoving;
		Model.OnStopMoving -= HandleStopMoving;
		Model.OnDestroyed -= HandleUnitDesroyed;
		OnDestroyBehaviour();
	}
}
