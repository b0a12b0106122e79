namespace Zaltavik {
    /// <summary>
    /// Answer to PostMatchResultRequest: the player's trophies after the match and the change.
    /// </summary>
    public class PostMatchResultResult {
        public int totalTrophies { get; set; }
        public int earnedTrophies { get; set; }
    }
}
