/// <summary>
/// Behaviour tree bound to an Entity by Setup, then advanced by TickBehaviour.
/// </summary>
public interface IBehaviourTree
{
	void Setup(Entity entity);
	void TickBehaviour();
}
