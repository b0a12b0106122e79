namespace Zaltavik {
    /// <summary>
    /// Asks for the current ladder season and its top entries.
    /// </summary>
    public class GetLeaderboardRequest : AlmeliaRequest {
    }
}
