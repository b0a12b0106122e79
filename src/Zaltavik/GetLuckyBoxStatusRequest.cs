namespace Zaltavik {
    /// <summary>
    /// Asks for the timers and gauge of the player's lucky boxes.
    /// </summary>
    public class GetLuckyBoxStatusRequest : AlmeliaRequest {
    }
}
