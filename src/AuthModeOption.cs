/// <summary>
/// Authentication options: plain Auth, AuthOnce, and AuthOnceWss, each a distinct mode.
/// </summary>
public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss
}
