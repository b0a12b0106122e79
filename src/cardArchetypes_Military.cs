using UnityEngine;

/// <summary>
/// Holds only an id.
/// </summary>
public class cardArchetypes_Military
{
	public cardArchetypes_Military()
	{
	}

	public string uniqueID { get; set; }
}
