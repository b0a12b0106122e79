using System.Collections.Generic;

/// <summary>
/// One deck of the player's profile: its commander and its unit cards. An empty generalID marks an
/// unused deck. Stored with the profile on the backend.
/// </summary>
public class HandData
{
    public string generalID { get; set; }
    public List<string> unitIDs { get; set; }
}
