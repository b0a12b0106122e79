namespace Zaltavik {
    /// <summary>
    /// Posts the player's trophies to the ladder.
    /// </summary>
    public class PostLeaderboardScoreRequest : AlmeliaRequest {
        public int trophies { get; set; }
    }
}
