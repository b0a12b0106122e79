// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (Photon client library not available here).
using System.Collections.Generic;

namespace ExitGames.Client.Photon {
    /// <summary>
    /// A dictionary whose indexer gives null for a missing key instead of throwing.
    /// </summary>
    public class Hashtable : Dictionary<object, object> {
        public new object this[object key] {
            get {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}
