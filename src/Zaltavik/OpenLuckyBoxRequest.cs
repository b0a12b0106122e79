namespace Zaltavik {
    /// <summary>
    /// Opens a lucky box from a slot, paying its cost in soft (SC) and hard (HC) currency.
    /// </summary>
    public class OpenLuckyBoxRequest : AlmeliaRequest {
        public LuckyBox.SlotType slotType { get; set; }
        public string idBox { get; set; }
        public int costSC { get; set; }
        public int costHC { get; set; }
    }
}
