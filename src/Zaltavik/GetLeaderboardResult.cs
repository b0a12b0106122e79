namespace Zaltavik {
    /// <summary>
    /// Answer to GetLeaderboardRequest: the ladder season.
    /// </summary>
    public class GetLeaderboardResult {
        public LadderInfo ladder { get; set; }
    }
}
