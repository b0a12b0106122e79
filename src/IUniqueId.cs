/// <summary>
/// A data-table row with an id; GlobalAppData keys its dictionaries on it.
/// </summary>
public interface IUniqueId
{
    string uniqueID { get; }
}
