/// <summary>
/// Toggleable, id-bearing behaviour set up with an EntityModel and typed handler, then updated.
/// </summary>
public interface IEntityBehaviour<T>
{
    string BehaviourId { get; }
    bool IsEnabled { get; }

    void Setup(EntityModel model, T behaviourHandler);
    void SetEnabled(bool newEnabledState);
    void UpdateBehaviour();
}
