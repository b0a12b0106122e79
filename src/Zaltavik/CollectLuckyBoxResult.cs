namespace Zaltavik {
    /// <summary>
    /// Answer to CollectLuckyBoxRequest: the backend's raw answer and the collected box.
    /// </summary>
    public class CollectLuckyBoxResult {
        public string rawResult { get; set; }
        public CollectLuckyBoxResultData resultData { get; set; }
    }
}
