/*
 * Collects the behaviour components on the same GameObject and drives them by string id.
 * SetupBehaviours sets each one up with the shared model and handler and enables it.
 * UpdateBehaviours runs them all, and the id-based methods look behaviours up or toggle them. The
 * list exists only after SetupBehaviours has run; UpdateBehaviours returns early before that, and
 * the other methods rely on it having run.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class ModularBehaviour<T> : PunBehaviour where T : PunBehaviour {
  private string LOG_TAG = "ModularBehaviour" + typeof(T).ToString();
  private List<IEntityBehaviour<T>> Behaviours;

  #region Setup
  protected virtual void SetupBehaviours(EntityModel model, T handler) {
    // Every matching component is taken, so several behaviours may share one id.
    EntityBehaviourBase<T>[] foundBehaviours = gameObject.GetComponents<EntityBehaviourBase<T>>();
    Behaviours = new List<IEntityBehaviour<T>>();
    foreach (EntityBehaviourBase<T> behaviourResult in foundBehaviours) {
      IEntityBehaviour<T> behaviour = behaviourResult;
      behaviour.Setup(model, handler);
      Behaviours.Add(behaviour);
      behaviour.SetEnabled(true);
    }
  }

  public void SetBehaviourActivation(string behaviourId, bool newActivationState) {
    List<IEntityBehaviour<T>> behaviour = GetAllBehaviourById(behaviourId);
    // Logs an error and changes nothing when no behaviour has the id; otherwise every behaviour
    // with that id gets the new state.
    if (behaviour == null || behaviour.Count == 0) {
      Debug.LogError(LOG_TAG + ": Failed setting EntityBehaviour-activation for id: " + behaviourId + ". Id could not be found.");
      return;
    }

    foreach (IEntityBehaviour<T> b in behaviour) {
      b.SetEnabled(newActivationState);
    }
  }

  /// <summary>
  /// Returns the first behaviour with the id, or null.
  /// </summary>
  public IEntityBehaviour<T> GetSingleBehaviourById(string id) {
    return Behaviours.Find(x => x.BehaviourId == id);
  }

  public List<IEntityBehaviour<T>> GetAllBehaviourById(string id) {
    return Behaviours.FindAll(x => x.BehaviourId == id);
  }

  public bool HasBehaviour(string id) {
    return Behaviours.Find(x => x.BehaviourId == id) != null;
  }
  #endregion

  #region Updating
  public void UpdateBehaviours() {
    if (Behaviours == null) {
      return;
    }
    foreach (IEntityBehaviour<T> behaviour in Behaviours) {
      behaviour.UpdateBehaviour();
    }
  }

  public void DeactivateAllBehaviours() {
    foreach (IEntityBehaviour<T> behaviour in Behaviours) {
      behaviour.SetEnabled(false);
    }
  }
  #endregion
}
