namespace Zaltavik {
    /// <summary>
    /// Answer to GetLuckyBoxStatusRequest: the lucky box timers and gauge.
    /// </summary>
    public class GetLuckyBoxStatusResult {
        public LuckyBox.LuckyBoxStatus resultData { get; set; }
    }
}
