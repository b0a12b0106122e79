namespace Zaltavik {
    /// <summary>
    /// Asks for the signed-in player's stored profile.
    /// </summary>
    public class GetUserDataRequest : AlmeliaRequest {
    }
}
