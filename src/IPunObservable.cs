/// <summary>
/// Photon calls this to send and receive state; both ends must write and read fields in the same
/// order.
/// </summary>
public interface IPunObservable
{
    // Use this Method to add your member in to the stream!
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
