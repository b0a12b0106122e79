/// <summary>
/// HP bar handling on destroy: remove the bar or let it stay.
/// </summary>
public enum HPBarDestroyType
{
	Remove,
	Stay
}
