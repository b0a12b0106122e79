namespace Zaltavik {
    /// <summary>
    /// Answer to GetUserDataRequest: the stored profile.
    /// </summary>
    public class GetUserDataResult {
        public ProfileData userData { get; set; }
    }
}
