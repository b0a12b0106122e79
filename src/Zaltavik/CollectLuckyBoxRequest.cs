namespace Zaltavik {
    /// <summary>
    /// Collects the reward box of a won match: the match type, the loot boxes still available and
    /// the arena.
    /// </summary>
    public class CollectLuckyBoxRequest : AlmeliaRequest {
        public MatchType eMatchType { get; set; }
        public int lbGauge { get; set; }
        public int arenaLevel { get; set; }
    }
}
