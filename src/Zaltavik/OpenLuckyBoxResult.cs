namespace Zaltavik {
    /// <summary>
    /// Answer to OpenLuckyBoxRequest: the backend's raw answer and the box's contents.
    /// </summary>
    public class OpenLuckyBoxResult {
        public string rawResult { get; set; }
        public OpenLuckyBoxResultData resultData { get; set; }
    }
}
