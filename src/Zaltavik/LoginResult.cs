namespace Zaltavik {
    /// <summary>
    /// Answer to a login: the session ticket for later calls and the player's id.
    /// </summary>
    public class LoginResult {
        public string sessionTicket { get; set; }
        public string uid { get; set; }
    }
}
