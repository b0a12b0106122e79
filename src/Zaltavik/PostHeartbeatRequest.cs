namespace Zaltavik {
    /// <summary>
    /// Tells the backend that the player is still online.
    /// </summary>
    public class PostHeartbeatRequest : AlmeliaRequest {
    }
}
