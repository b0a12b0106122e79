namespace Zaltavik {
    /// <summary>
    /// Base of the requests sent to the game's backend.
    /// </summary>
    public class AlmeliaRequest {
    }
}
