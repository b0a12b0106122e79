// Stand-in for Photon PUN's PhotonPlayer (PUN not available here).
using ExitGames.Client.Photon;

public class PhotonPlayer {
    /// <summary>
    /// The actor number in the room; -1 while not in a room.
    /// </summary>
    internal int ID = -1;

    public string name { get; set; }

    public Hashtable customProperties { get; private set; }

    internal PhotonPlayer() {
        customProperties = new Hashtable();
    }

    /// <summary>
    /// Merges the given properties into customProperties; a key with a null value is removed.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet) {
        foreach (var entry in propertiesToSet) {
            if (entry.Value == null) {
                customProperties.Remove(entry.Key);
            } else {
                customProperties[entry.Key] = entry.Value;
            }
        }
    }
}
