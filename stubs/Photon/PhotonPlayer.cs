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
    /// In a room online, the other clients get the change.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet) {
        MergeProperties(propertiesToSet);
        PhotonNetwork.PropertiesSet(this, propertiesToSet);
    }

    internal void MergeProperties(Hashtable properties) {
        foreach (var entry in properties) {
            if (entry.Value == null) {
                customProperties.Remove(entry.Key);
            } else {
                customProperties[entry.Key] = entry.Value;
            }
        }
    }
}
