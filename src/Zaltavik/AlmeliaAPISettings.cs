namespace Zaltavik {
    /// <summary>
    /// Settings of the calls to the game's own backend: the address every call's path is appended
    /// to.
    /// </summary>
    public static class AlmeliaAPISettings {
        public static string BaseUrl;
    }
}
