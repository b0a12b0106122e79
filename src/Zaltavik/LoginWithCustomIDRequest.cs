namespace Zaltavik {
    /// <summary>
    /// Signs in with an id of the caller's choosing (the device id).
    /// </summary>
    public class LoginWithCustomIDRequest : AlmeliaRequest {
        public string customID { get; set; }
    }
}
