namespace Zaltavik {
    /// <summary>
    /// Answer to UpdateUserDataRequest; its arrival means the profile was stored.
    /// </summary>
    public class UpdateUserDataResult {
    }
}
