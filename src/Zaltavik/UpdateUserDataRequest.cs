using System.Collections.Generic;

namespace Zaltavik {
    /// <summary>
    /// Stores the given profile values (name to value) for the signed-in player.
    /// </summary>
    public class UpdateUserDataRequest : AlmeliaRequest {
        public Dictionary<string, object> userData { get; set; }
    }
}
