namespace Zaltavik {
    /// <summary>
    /// This declares no fields of its own. Everything it sends comes from AlmeliaRequest.
    /// </summary>
    public class LoginWithGooglePlayRequest : AlmeliaRequest {
    }
} 
