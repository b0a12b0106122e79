namespace Zaltavik {
    /// <summary>
    /// Reports a finished match: win is the MatchResultType as int, the trophies of both sides and
    /// the towers destroyed.
    /// </summary>
    public class PostMatchResultRequest : AlmeliaRequest {
        public int win { get; set; }
        public int myTrophies { get; set; }
        public int enemyTrophies { get; set; }
        public int destroyedTowers { get; set; }
    }
}
