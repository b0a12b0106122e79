// Stand-in for Google Play Games' CommonStatusCodes (sign-in service not available here).
namespace GooglePlayGames.BasicApi {
    public enum CommonStatusCodes {
        Success,
        SignInRequired
    }
}
