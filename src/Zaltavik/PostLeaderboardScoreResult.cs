namespace Zaltavik {
    /// <summary>
    /// Answer to PostLeaderboardScoreRequest; its arrival means the score was posted.
    /// </summary>
    public class PostLeaderboardScoreResult {
    }
}
