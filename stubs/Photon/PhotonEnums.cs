// Stand-in for Photon PUN's enums PhotonTargets and PhotonLogLevel, and the PunRPC attribute (PUN not available here).
using System;

/// <summary>
/// Who runs an RPC. All: every client in the room, this one included.
/// </summary>
public enum PhotonTargets {
    All
}

/// <summary>
/// How much PhotonNetwork logs: errors only, or also connection and room changes.
/// </summary>
public enum PhotonLogLevel {
    ErrorsOnly,
    Informational
}

/// <summary>
/// Marks a method that PhotonView.RPC may call by name.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute {
}
