// Stand-in for Photon PUN's small types RoomOptions, RoomInfo, TypedLobby, PhotonStream, PhotonMessageInfo (PUN not available here).
// The game passes these along without reading them; they carry what the game sets.

public class RoomOptions {
    public byte maxPlayers;
}

/// <summary>
/// An entry of the lobby's room list.
/// </summary>
public class RoomInfo {
}

public class TypedLobby {
}

/// <summary>
/// Handed to OnPhotonSerializeView; state is only streamed between peers, so it stays empty here.
/// </summary>
public class PhotonStream {
}

public struct PhotonMessageInfo {
}
